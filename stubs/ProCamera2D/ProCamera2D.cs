// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera follows the weighted centre of its targets
// with the set smoothness, inside the numeric boundaries; targets, smoothness, boundaries, fitter settings and shakes
// are kept as state and logged. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f, TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance { get; private set; }
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
        public float HorizontalFollowSmoothness = 0.15f, VerticalFollowSmoothness = 0.15f;
        public bool FollowHorizontal = true, FollowVertical = true;

        void Awake() { Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        /// <summary>
        /// duration is ignored: the target joins at full influence at once, where ProCamera2D ramps
        /// it in over duration; RemoveCameraTarget likewise drops targets at once.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
        {
            var t = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            CameraTargets.Add(t);
            Debug.Log($"[ProCamera2D] {name}: target added {(targetTransform != null ? targetTransform.name : "null")}");
            return t;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);
            Debug.Log($"[ProCamera2D] {name}: target removed");
        }

        public void RemoveAllCameraTargets(float duration = 0f)
        {
            CameraTargets.Clear();
            Debug.Log($"[ProCamera2D] {name}: all targets removed");
        }

        void LateUpdate()
        {
            float x = 0, y = 0, wx = 0, wy = 0;
            foreach (var t in CameraTargets)
            {
                if (t.TargetTransform == null) continue;
                var p = t.TargetTransform.position;
                x += (p.x + t.TargetOffset.x) * t.TargetInfluenceH; wx += t.TargetInfluenceH;
                y += (p.y + t.TargetOffset.y) * t.TargetInfluenceV; wy += t.TargetInfluenceV;
            }
            var pos = transform.position;
            float dt = Time.deltaTime;
            // Moves by a lerp of dt / smoothness per frame, e.g. 0.016 / 0.15 closes about 11% of
            // the gap, rather than ProCamera2D's smooth damping.
            if (FollowHorizontal && wx > 0) pos.x = Mathf.Lerp(pos.x, x / wx, HorizontalFollowSmoothness <= 0 ? 1 : Mathf.Clamp01(dt / HorizontalFollowSmoothness));
            if (FollowVertical && wy > 0) pos.y = Mathf.Lerp(pos.y, y / wy, VerticalFollowSmoothness <= 0 ? 1 : Mathf.Clamp01(dt / VerticalFollowSmoothness));
            var b = GetComponent<ProCamera2DNumericBoundaries>();
            // Only left and right limits apply, to the camera centre and only when both are on;
            // ProCamera2D keeps the view edges inside and also has top and bottom.
            if (b != null && b.UseLeftBoundary && b.UseRightBoundary) pos.x = Mathf.Clamp(pos.x, b.LeftBoundary, Mathf.Max(b.LeftBoundary, b.RightBoundary));
            transform.position = pos;
        }
    }

    public abstract class BasePC2D : MonoBehaviour
    {
        public ProCamera2D ProCamera2D { get { var c = GetComponent<ProCamera2D>(); return c != null ? c : global::Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance; } }
    }

    public class ProCamera2DCinematics : BasePC2D { }

    public class ProCamera2DNumericBoundaries : BasePC2D
    {
        public bool UseLeftBoundary = true, UseRightBoundary = true;
        public float LeftBoundary, RightBoundary;
    }

    public enum ContentFitterMode { FixedWidth, FixedHeight, AspectRatio }

    public class ProCamera2DContentFitter : BasePC2D
    {
        public ContentFitterMode ContentFitterMode;
        public float TargetAspectRatio = 16f / 9f;
        public bool UseLetterOrPillarboxing;
    }

    [Serializable]
    public class ShakePreset
    {
        public string name;
        public Vector3 Strength = new Vector3(10, 10, 0);
        public float Duration = 0.5f;
        public int Vibrato = 10;
    }

    public class ProCamera2DShake : BasePC2D
    {
        public List<ShakePreset> ShakePresets = new List<ShakePreset>();
        public bool IsShaking => Time.time < _until;
        public ShakePreset CurrentPreset { get; private set; }
        float _until = float.MinValue;

        public void Shake(ShakePreset preset)
        {
            if (preset == null) return;
            CurrentPreset = preset; _until = Time.time + preset.Duration;
            Debug.Log($"[ProCamera2D] shake '{preset.name}' for {preset.Duration}s");
        }
        public void Shake(int presetIndex) { if (presetIndex >= 0 && presetIndex < ShakePresets.Count) Shake(ShakePresets[presetIndex]); }
        public void Shake(string presetName) => Shake(ShakePresets.Find(p => p.name == presetName));
        public void StopShaking() { _until = float.MinValue; CurrentPreset = null; Debug.Log("[ProCamera2D] shake stopped"); }
    }
}
