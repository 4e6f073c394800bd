/*
 * Renders a canvas through a dedicated camera into a RenderTexture the size of the screen, and
 * hands that texture to a material. Start points the camera at the texture, makes the canvas draw
 * through that camera, moves sourceImage under the canvas and assigns the three material textures.
 * OnDestroy releases and destroys the render texture, because it was created here.
 */
using UnityEngine;
using DG.Tweening;
using AC;

public class RenderUIToTexture : MonoBehaviour {
    public Camera uiCamera;       // UI用カメラ
    public Canvas renderCanvas;   // レンダリング用キャンバス
    public UnityEngine.UI.Image sourceImage; // キャンバス内に配置する画像
    public Material targetMaterial; // 別カメラの画像を適用するマテリアル
    public Texture frontTexture;
    public Texture backTexture;

    private RenderTexture uiRenderTexture;

    void Start() {
        // レンダーターゲットを作成
        uiRenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        // Point filtering samples the rendered UI without smoothing between pixels.
        uiRenderTexture.filterMode = FilterMode.Point;
        uiCamera.targetTexture = uiRenderTexture;

        // カメラの設定（UI用）
        renderCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        renderCanvas.worldCamera = uiCamera;
        uiCamera.orthographic = true;
        // Half the screen height gives one world unit per pixel vertically; a height of 1080 gives
        // 540. The integer division drops the half for odd heights.
        uiCamera.orthographicSize = Screen.height / 2;
        uiCamera.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, uiCamera.transform.position.z);

        

        // Passing false keeps the image's local layout values instead of its world position.
        sourceImage.transform.SetParent(renderCanvas.transform, false);

        // マテリアルにレンダーターゲットを設定
        targetMaterial.SetTexture("_MainTex", frontTexture);
        targetMaterial.SetTexture("_FrontTex", backTexture);
        targetMaterial.SetTexture("_RenderTex", uiRenderTexture);
    }

    void OnDestroy() {
        if (uiRenderTexture != null) {
            uiRenderTexture.Release();
            Destroy(uiRenderTexture);
        }
    }
}
