// Stand-in for FunkyCode Smart Lighting 2D: the light sprite component and the helpers that the project's own
// LightSpriteDrawer.cs (src/_Script/LightingDrawer) calls. Nothing is drawn: the GL passes draw nothing and no light
// materials exist unless set on Lighting2D.Materials.
using UnityEngine;

namespace FunkyCode
{
    public class SpriteMeshObject { }

    public class VirtualSpriteRenderer { public UnityEngine.Sprite sprite; public bool flipX, flipY; public UnityEngine.Color color = UnityEngine.Color.white; }

    public class LightSpriteTransform { public bool applyRotation = true; public Vector2 scale = Vector2.one, position = Vector2.zero; public float rotation; }

    public class LightSpriteGlowMode { public bool enable; public float glowRadius = 0.1f; }

    public class LightSprite2D : MonoBehaviour
    {
        public enum Type { Light, Mask }
        public Type type;
        public UnityEngine.Color color = UnityEngine.Color.white;
        public UnityEngine.Sprite lightSprite;
        public LightSpriteTransform lightSpriteTransform = new LightSpriteTransform();
        public LightSpriteGlowMode glowMode = new LightSpriteGlowMode();
        public SpriteMeshObject spriteMeshObject = new SpriteMeshObject();
        public VirtualSpriteRenderer spriteRenderer = new VirtualSpriteRenderer();

        public UnityEngine.Sprite GetSprite() => lightSprite;
        // Whether the sprite's centre, widened by its scale, lies in the orthographic camera's view.
        public bool InCamera(UnityEngine.Camera camera) => LightingPosition.InView(camera, transform.position, transform.lossyScale, lightSpriteTransform.scale);
    }

    public static class LightingPosition
    {
        public static Vector2 GetPosition2D(Vector3 position) => new Vector2(position.x, position.y);
        internal static bool InView(UnityEngine.Camera camera, Vector3 p, Vector3 s, Vector2 k)
        {
            if (camera == null) return false;
            var c = camera.transform.position;
            float h = camera.orthographicSize, w = h * camera.aspect, r = Mathf.Max(Mathf.Abs(s.x * k.x), Mathf.Abs(s.y * k.y));
            return Mathf.Abs(p.x - c.x) <= w + r && Mathf.Abs(p.y - c.y) <= h + r;
        }
    }

    public static class Lighting2D
    {
        public static class Materials
        {
            public static UnityEngine.Material lightSprite, additive;
            public static UnityEngine.Material GetLightSprite() => lightSprite;
            public static UnityEngine.Material GetAdditive() => additive;
        }
    }
}

namespace FunkyCode.Utilities
{
    public static class GLExtended { public static UnityEngine.Color color = UnityEngine.Color.white; }
}

namespace FunkyCode.Scriptable
{
    public class LightSprite2D
    {
        public UnityEngine.Sprite Sprite;
        public Vector2 Position, Scale = Vector2.one;
        public float Rotation;
        public UnityEngine.Color Color = UnityEngine.Color.white;
        public SpriteMeshObject spriteMeshObject = new SpriteMeshObject();
        public bool InCamera(UnityEngine.Camera camera) => LightingPosition.InView(camera, Position, Vector3.one, Scale);
    }
}

namespace FunkyCode.Rendering.Universal
{
    public static class Sprite
    {
        public static class Pass
        {
            public static void Draw(SpriteMeshObject spriteMeshObject, VirtualSpriteRenderer spriteRenderer, Vector2 position, Vector2 scale, float rotation) { }
        }
        public static class MultiPass
        {
            public static void Draw(SpriteMeshObject spriteMeshObject, VirtualSpriteRenderer spriteRenderer, Vector2 position, Vector2 scale, float rotation) { }
        }
    }
}
