/*
 * Runs sound ActionLists found by child name and streams Adventure Creator music tracks through
 * Addressables. AddressableMusicManager keeps one load handle per track ID in handles, writes each
 * loaded clip into settingsManager.musicStorages at index trackID, and on unload clears that slot
 * and releases the handle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using AC;

public enum MusicLoadAction
{
    Load,
    Unload,
    UnloadAll,
    Preload,
}

/** 効果音・BGM の ActionList(子オブジェクト、名前で登録)を名前で実行する */
public class ACSoundSupporter : Singleton<ACSoundSupporter>
{
    [SerializeField]
    private AddressableMusicManager addressableMusicManager = new AddressableMusicManager();

    public AddressableMusicManager AddressableMusicManager => addressableMusicManager;

    public void InteractActionList(string name)
    {
        // transform.Find looks only at direct children or a slash path; a missing child or
        // ActionList only logs a warning.
        Transform child = transform.Find(name);
        ActionList actionList = child != null ? child.GetComponent<ActionList>() : null;
        if (actionList == null)
        {
            Debug.LogWarning("ACSoundSupporter: ActionList not found: " + name);
            return;
        }
        actionList.Interact();
    }
}

/** AC の musicStorages の曲を Addressables から読み込み・解放する */
[System.Serializable]
public class AddressableMusicManager
{
    // Addressables のキー。{0} に trackID
    public string keyFormat = "Music/{0}";
    private readonly Dictionary<int, AsyncOperationHandle<AudioClip>> handles = new Dictionary<int, AsyncOperationHandle<AudioClip>>();

    public void Load(int trackID)
    {
        if (handles.ContainsKey(trackID))
        {
            return;
        }
        // With the default format, track 3 loads key "Music/3"; the handle is stored at once, so
        // repeated Loads before completion are skipped.
        var handle = Addressables.LoadAssetAsync<AudioClip>(string.Format(keyFormat, trackID));
        handles.Add(trackID, handle);
        handle.Completed += op =>
        {
            // Skips the write when the track was unloaded while still loading, so a released clip
            // is not put back.
            if (op.Status == AsyncOperationStatus.Succeeded && handles.ContainsKey(trackID))
            {
                KickStarter.settingsManager.musicStorages[trackID].audioClip = op.Result;
            }
        };
    }

    public void Unload(int trackID)
    {
        if (!handles.TryGetValue(trackID, out var handle))
        {
            return;
        }
        handles.Remove(trackID);
        KickStarter.settingsManager.musicStorages[trackID].audioClip = null;
        Addressables.Release(handle);
    }

    public void UnloadAll()
    {
        foreach (int trackID in new List<int>(handles.Keys))
        {
            Unload(trackID);
        }
    }

    public void Preload()
    {
        for (int i = 0; i < KickStarter.settingsManager.musicStorages.Count; i++)
        {
            Load(i);
        }
    }
}
