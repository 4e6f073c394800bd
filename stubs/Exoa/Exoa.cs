// Stand-in for Exoa Responsive UI: a container that sizes itself to the children it stacks, and the RectTransform
// height extension.
using UnityEngine;

namespace Exoa.Responsive
{
    public class ResponsiveContainer : MonoBehaviour
    {
        public bool vertical = true;
        public float spacing, paddingStart, paddingEnd;

        // Stacks the active child RectTransforms along the axis and sets this container's size to fit them.
        public void Resize()
        {
            var rt = transform as RectTransform;
            if (rt == null) return;
            float at = paddingStart;
            int n = 0;
            foreach (Transform c in transform)
            {
                if (!c.gameObject.activeSelf || !(c is RectTransform cr)) continue;
                if (n++ > 0) at += spacing;
                float s = vertical ? cr.rect.height : cr.rect.width;
                cr.anchoredPosition = vertical ? new Vector2(cr.anchoredPosition.x, -at) : new Vector2(at, cr.anchoredPosition.y);
                at += s;
            }
            at += paddingEnd;
            rt.sizeDelta = vertical ? new Vector2(rt.sizeDelta.x, at) : new Vector2(at, rt.sizeDelta.y);
        }
    }
}

namespace Exoa.Extensions
{
    public static class RectTransformExtensions
    {
        public static float GetHeight(this RectTransform rt) => rt.rect.height;
        public static float GetWidth(this RectTransform rt) => rt.rect.width;
    }
}
