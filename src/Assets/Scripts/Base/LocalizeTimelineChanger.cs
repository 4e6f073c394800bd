/*
 * Swaps the animation clips on one animation track of this object's Timeline for the versions tied
 * to the current language. Start applies the current language once and then subscribes to
 * Adventure Creator's language-change event, and OnDestroy unsubscribes. Each call to
 * ChangeAnimationClip finds the named track and replaces the matching clips with the localized
 * clip for that language. It then rebuilds the director's graph. The director's playableAsset must
 * be a TimelineAsset for the cast to succeed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using AC;

[RequireComponent(typeof(PlayableDirector))]
public class LocalizeTimelineChanger : MonoBehaviour
{
    //クリップが登録されているDirectorが必要
    [SerializeField] private PlayableDirector director;
    /// <summary>
    /// GetLocalizedClip searches this list in order, so if two entries share a language only the
    /// first is ever used.
    /// </summary>
    [SerializeField] private List<LocalizedAnimationClipData> localizedClips;
    
    [SerializeField] private string targetTrackName;    // アニメーションを差し替える対象のアニメーショントラックの名前
    [SerializeField] private string targetClipName;     // アニメーションを差し替える対象のクリップの名前(空の場合はすべてのアニメーショントラックのクリップが対象)

    private void Start()
    {
        EventManager.OnChangeLanguage += ChangeAnimationClip;
        
        // Applies the current language right away, because the event only fires on later changes.
        ChangeAnimationClip(Options.GetLanguage());
    }

    private void OnDestroy()
    {
        EventManager.OnChangeLanguage -= ChangeAnimationClip;
    }

    /// <summary>
    /// 指定された言語のアニメーションクリップに差し替える
    /// </summary>
    /// <param name="langID"> 現在の言語IDが渡される </param>
    public void ChangeAnimationClip(int langID)
    {
        // 現在設定されているTimelineAssetを取得
        TimelineAsset asset = (TimelineAsset)director.playableAsset;        
        
        // このDirectorのTimelineを走査
        foreach (TrackAsset track in asset.GetOutputTracks())
        {
            // アニメーショントラックを走査
            if (track is AnimationTrack animationTrack && animationTrack.name == targetTrackName)
            {
                // クリップの走査
                foreach (TimelineClip clip in animationTrack.GetClips())
                {
                    // trackの中にAnimationPlayableAssetにキャスト出来るアセットが存在するなら
                    if (clip.asset is AnimationPlayableAsset animationAsset)
                    {
                        if(string.IsNullOrEmpty(targetClipName) || clip.displayName == targetClipName)
                        {
                            // ローカライズされたクリップの取得
                            AnimationClip localizedClip = GetLocalizedClip(langID);

                            // このクリップのアニメーションを差し替える
                            if (localizedClip != null)
                            {
                                // When no entry exists for the language, the clip keeps whatever
                                // it already had, which may be a previous language's clip.
                                animationAsset.clip = localizedClip;
                            }
                        }
                    }
                }
                // 対象のトラックは１つだけなので終了
                break;
            }
        }
        
        director.RebuildGraph();    // Graphのビルドをすることで変更したものを反映する
    }

    /// <summary>
    /// Compares each entry's language by its integer value, so langID 2 picks the first entry whose
    /// language casts to 2, and returns null when none matches.
    /// </summary>
    private AnimationClip GetLocalizedClip(int langID)
    {
        foreach (var localizedAnimationClip in localizedClips)
        {
            if ((int)localizedAnimationClip.language == langID)
            {
                return localizedAnimationClip.clip;
            }
        }
        return null;
    }
}
