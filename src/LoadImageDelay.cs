/*
 * Loads a sprite by Addressables key and puts it on this object's UI Image, either blocking until
 * it arrives or through a completion callback. Both paths keep the shown sprite's handle in
 * shownHandle and release the previous one after the new sprite is assigned; OnDestroy releases
 * the last one.
 */
using UnityEngine;
using AC;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
public class LoadImageDelay : MonoBehaviour {
    AsyncOperationHandle<Sprite> shownHandle; // 表示中のスプライトのハンドル

    public void LoadSpriteCompletion(string key) {
        AsyncOperationHandle<Sprite> handle =  Addressables.LoadAssetAsync<Sprite>( key );
        // Blocks the calling thread until the load finishes.
        Sprite sprite = handle.WaitForCompletion();
        GetComponent<UnityEngine.UI.Image>().sprite = sprite;
        // 前に表示していたスプライトの解放処理をここで行う
        if (shownHandle.IsValid()) Addressables.Release(shownHandle);
        shownHandle = handle;
    }
    public void LoadSprite(string key) {
        Addressables.LoadAssetAsync<Sprite>(key).Completed += OnSpriteLoaded;
    }
    private void OnSpriteLoaded(AsyncOperationHandle<Sprite> obj) {
        if (obj.Status == AsyncOperationStatus.Succeeded) {
            GetComponent<UnityEngine.UI.Image>().sprite = obj.Result;
            // Released only after the new sprite is assigned, so the old one is never freed while
            // still shown.
            if (shownHandle.IsValid()) Addressables.Release(shownHandle);
            shownHandle = obj;
        } else {
            Debug.LogError("Failed to load sprite from Addressables");
            // A failed handle is never stored, so it must be released here.
            Addressables.Release(obj);
        }
    }
    private void OnDestroy() {
        if (shownHandle.IsValid()) Addressables.Release(shownHandle);
    }
    public UnityEngine.UI.Image getImage() {
        return GetComponent<UnityEngine.UI.Image>();
    }


}
