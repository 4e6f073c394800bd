using UnityEngine;
using AC;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
public class LoadImageDelay : MonoBehaviour {

    public void LoadSpriteCompletion(string key) {
        AsyncOperationHandle<Sprite> handle =  Addressables.LoadAssetAsync<Sprite>( key );
        Sprite sprite = handle.WaitForCompletion();
        GetComponent<UnityEngine.UI.Image>().sprite = sprite;
        // 解放処理をここで行う
        Addressables.Release(handle);
    }
    public void LoadSprite(string key) {
        Addressables.LoadAssetAsync<Sprite>(key).Completed += OnSpriteLoaded;
    }
    private void OnSpriteLoaded(AsyncOperationHandle<Sprite> obj) {
        if (obj.Status == AsyncOperationStatus.Succeeded) {
            GetComponent<UnityEngine.UI.Image>().sprite = obj.Result;
            Addressables.Release(obj);
        } else {
            Debug.LogError("Failed to load sprite from Addressables");
        }
    }
    public UnityEngine.UI.Image getImage() {
        return GetComponent<UnityEngine.UI.Image>();
    }


}
