// Stand-in for 2DxFX sprite effects: components holding the effect values that the code tweens. Nothing is drawn, so
// CallUpdate (push the values to the material) has nothing to do; the jelly's wobble time advances each frame.
using UnityEngine;

public class _2dxFX_Blur : MonoBehaviour { public float Blur = 0.5f; }

public class _2dxFX_Jelly : MonoBehaviour
{
    public float Heat = 1f, Inside = 1f, TimeX;
    void Update() { TimeX += Time.deltaTime; }
    // Restarts the wobble.
    public void tween() { TimeX = 0; }
}

public class _2dxFX_Clipping : MonoBehaviour { public float _ClipRight; }

public class _2dxFX_ColorRGB : MonoBehaviour { public float _ColorR = 1f; public void CallUpdate() { } }

public class _2dxFX_DestroyedFX : MonoBehaviour { public float Destroyed; public void CallUpdate() { } }

public class _2dxFX_Negative : MonoBehaviour { }
