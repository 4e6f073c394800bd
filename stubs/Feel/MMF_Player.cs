// Stand-in for MoreMountains Feel (MoreMountains.Feedbacks.MMF_Player): playing its feedbacks is logged and lasts
// TotalDuration seconds of game time (the feedbacks themselves are not modelled).
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMF_Player : MonoBehaviour
    {
        public float TotalDuration;
        public bool IsPlaying { get; private set; }
        float _end;

        public void Initialization() { IsPlaying = false; }
        public void PlayFeedbacks()
        {
            IsPlaying = true; _end = Time.time + TotalDuration;
            Debug.Log($"[Feel] {name}: play feedbacks");
        }
        public void StopFeedbacks() { if (IsPlaying) Debug.Log($"[Feel] {name}: stop feedbacks"); IsPlaying = false; }
        void Update() { if (IsPlaying && Time.time >= _end) IsPlaying = false; }
    }
}
