/*
 * Loads a Sprite by Addressables key through a singleton, waiting until the handle finishes; on
 * failure it logs, releases the handle and returns null.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Cysharp.Threading.Tasks;

/** Addressables から画像を読み込む(LoadImageDelay と同じ読み込み) */
public class AddressableImageManager : Singleton<AddressableImageManager>
{
    public async UniTask<Sprite> LoadImage(string key)
    {
        AsyncOperationHandle<Sprite> handle = Addressables.LoadAssetAsync<Sprite>(key);
        // WaitUntil rechecks IsDone each frame and resumes on success or failure alike.
        await UniTask.WaitUntil(() => handle.IsDone);
        if (handle.Status != AsyncOperationStatus.Succeeded)
        {
            Debug.LogError("Failed to load sprite from Addressables: " + key);
            Addressables.Release(handle);
            return null;
        }
        return handle.Result;
    }
}
