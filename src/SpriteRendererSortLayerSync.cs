/*
 * On Start, gives every descendant SpriteRenderer, including inactive ones, the root renderer's
 * sorting layer and shared material. Each one is placed one sorting order above the root, so all
 * descendants share the same order.
 */
using UnityEngine;

public class SpriteRendererSortLayerSync : MonoBehaviour {
    


    void Start() {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        SyncSortLayers(transform, spriteRenderer);
    }

    private void SyncSortLayers(Transform parentTransform, SpriteRenderer rootSpriteRenderer) {

        foreach (SpriteRenderer childSpriteRenderer in parentTransform.GetComponentsInChildren<SpriteRenderer>( true ) ) {
            // GetComponentsInChildren includes this object's own renderer, so it is skipped here.
            if( childSpriteRenderer.transform == transform ) continue;
            childSpriteRenderer.sortingLayerID = rootSpriteRenderer.sortingLayerID;
            childSpriteRenderer.sortingOrder = rootSpriteRenderer.sortingOrder + 1;
            childSpriteRenderer.sharedMaterial = rootSpriteRenderer.sharedMaterial;
            if (childSpriteRenderer.transform.childCount > 0) {
                SyncSortLayers(childSpriteRenderer.transform,rootSpriteRenderer);
            }
        }
    }


}
