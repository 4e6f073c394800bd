/*
 * Plays the logo video when ManualStart is called, keeping the cover opaque until the video is
 * prepared and has reached frame 1.
 */
using UnityEngine;
using UnityEngine.Video;
using Cysharp.Threading.Tasks;

public class LogoVideoPlayer : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer player;

    [SerializeField]
    private CanvasGroup coverGroup;

    public async void ManualStart()
    {
        coverGroup.alpha = 1;

        player.Prepare();
        //Videoのロードが終わるまで待つ
        await UniTask.WaitUntil(() => player.isPrepared);

        player.Play();
        //1フレーム以上再生されるまで待つ
        await UniTask.WaitUntil(() => player.frame >= 1);

        // The cover is lifted only now, so nothing is shown before the first video frame.
        coverGroup.alpha = 0;
        Debug.Log("LogoVideoPlayer Start end");
    }


}
