/*
 * Starts small scenes from named components and drives them with command strings, checking screen
 * and UI effects, localisation helpers, input classes and debug tools by the state they leave
 * behind. Tests set fields with "set", add components with "add", call methods with "call" and let
 * game time pass with "wait", then read components by path through Get. The debug test also opens
 * a local HTTP listener to catch what the bug reporter posts.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AC;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Effects, localisation helpers, input base classes and debug tools.</summary>
    public class EffectsTests : GameTest
    {
        static string Data([CallerFilePath] string f = "") => Path.Combine(Path.GetDirectoryName(f), "Data", "Effects");
        static T Get<T>(string path) => HostScene.Find(path).GetComponent<T>();
        /// <summary>
        /// Inserted at index 0 rather than added, so this folder sits ahead of the folders already
        /// listed.
        /// </summary>
        public EffectsTests() => Resources.Folders.Insert(0, Data()); // AC inventory, a font

        /// <summary>
        /// Starts every effect at once and samples them twice. After 0.5 s the evidence icon and
        /// band are part way through their one-second tweens: the icon's y lies between -150 and
        /// -50 on its way from -200 to 0, and the band's scale lies between 0.3 and 0.8. After a
        /// further 3 s every tween has reached its end value.
        /// </summary>
        [Fact]
        public void ScreenAndUiEffectsTweenAndSwapTheirTargets()
        {
            Start("OpeningBlur", "DestroyedFXController", "CanvasPanelMove+RectTransform", "CardTurnAnimation",
                "EvidenceGetUIManager", "Indicator", "CarEmotion+Image", "CarEmotionChange", "MapPin", "DisableDragHandler");
            Run("set CanvasPanelMove CanvasPanelMove.move_x 250",
                "set EvidenceGetUIManager EvidenceGetUIManager.getIconMove.BeginPosition 0,-200",
                "set EvidenceGetUIManager EvidenceGetUIManager.getIconMove.Duration 1",
                "set EvidenceGetUIManager EvidenceGetUIManager.getBandScale.Duration 1",
                "set EvidenceGetUIManager EvidenceGetUIManager.getEffectRotate.Speed 90",
                "set EvidenceGetUIManager EvidenceGetUIManager.getBackground.BeginAlpha 1",
                "set EvidenceGetUIManager EvidenceGetUIManager.getBackground.EndAlpha 0.5",
                "set EvidenceGetUIManager EvidenceGetUIManager.getBackground.Duration 1",
                "set CarEmotion CarEmotion.spriteList [{\"key\":\"angry\",\"value\":\"Car/angry\"}]",
                "add Indicator/dotPrefab Image", "add MapPin SpriteRenderer", "set MapPin SpriteRenderer.sortingOrder 5",
                "add MapPin SpriteRendererSortLayerSync",
                "call OpeningBlur OpeningBlur.BlurStart", "call DestroyedFXController DestroyedFXController.AnimeStart",
                "call CanvasPanelMove CanvasPanelMove.MoveX", "call CardTurnAnimation CardTurnAnimation.CardTurn",
                "call EvidenceGetUIManager EvidenceGetUIManager.AnimeStart", "call Indicator Indicator.SetIndcatorDisplay 2 3",
                "call CarEmotionChange CarEmotionChange.SetAnimation true angry", "wait 0.5");
            var icon = Get<RectTransform>("EvidenceGetUIManager/getIcon");
            Assert.InRange(icon.anchoredPosition.y, -150f, -50f);
            Assert.InRange(Get<RectTransform>("EvidenceGetUIManager/getBand").localScale.y, 0.3f, 0.8f);
            Run("wait 3");
            Assert.Equal(2f, Get<_2dxFX_Blur>("OpeningBlur/blur").Blur);
            Assert.Equal(0f, Get<_2dxFX_DestroyedFX>("DestroyedFXController/destroyedFX").Destroyed);
            Assert.Equal(250f, Get<RectTransform>("CanvasPanelMove").anchoredPosition.x);
            Assert.Equal("_turnEndSprite", Get<Image>("CardTurnAnimation/_image").sprite.name);
            Assert.Equal(Vector2.zero, icon.anchoredPosition);
            Assert.Equal(0.5f, Get<Image>("EvidenceGetUIManager/background").color.a);
            Assert.Equal(Vector3.one, Get<RectTransform>("EvidenceGetUIManager/getBand").localScale);
            Assert.NotEqual(0f, Get<RectTransform>("EvidenceGetUIManager/getEffect").localEulerAngles.z);
            var dots = HostScene.Find("Indicator/dotParent").GetComponentsInChildren<IndicatorDot>();
            // Given 2 and 3, the indicator holds three dots with only the second one on.
            Assert.Equal(new[] { false, true, false }, dots.Select(d => d.transform.Find("onObject").gameObject.activeSelf));
            Assert.Equal("angry", Get<Image>("CarEmotion").sprite.name);
            // The sync component leaves pinRend one above the order of 5 set on the MapPin
            // renderer.
            Assert.Equal(6, Get<SpriteRenderer>("MapPin/pinRend").sortingOrder);
            var drag = new PointerEventData(EventSystem.current) { pointerDrag = HostScene.Find("DisableDragHandler") };
            // OnBeginDrag clears pointerDrag on the event it receives.
            Get<DisableDragHandler>("DisableDragHandler").OnBeginDrag(drag);
            Assert.Null(drag.pointerDrag);

            // a subtitle line types to its end over one dark box; the scattered name restarts without errors
            Run("add Sub/Line TextMeshProUGUI", "add Sub/Line TextAnimatorPlayer", "add Sub/Line TextMeshProSubtitles", "add Sub/Line/nextCursor CanvasGroup",
                "call Sub/Line TextAnimatorPlayer.ShowText こんにちは", "wait 1", "call Sub/Line TextAnimatorPlayer.ShowText さようなら", "wait 1");
            Assert.True(Get<Febucci.UI.TextAnimator>("Sub/Line").allLettersShown);
            Assert.Single(HostScene.Find("Sub").GetComponentsInChildren<Image>());
            // Variable 8 holds the string the scattered name is built from; an error raised in
            // TextBarabara.Update would carry that name into the output.
            Run("add Barabara TextMeshProUGUI", "add Barabara TextBarabara", "action ActionVarSet variableID=8 stringValue=赤い傘の女",
                "call Barabara TextBarabara.Restart", "wait 0.2");
            Assert.DoesNotContain("TextBarabara.Update", Output.ToString());
        }

        /// <summary>
        /// The Fade timeline drives the group's alpha from its clip weights: 1 at 0.25 s, between
        /// 0.55 and 0.6 while two clips overlap, then 0.2 and 0.6 at the following one-second
        /// steps.
        /// </summary>
        [Fact]
        public void TimelineFadeSetsCanvasGroupAlphaFromTheClipWeights()
        {
            Start();
            Run("add Fade CanvasGroup", "add Fade PlayableDirector", "set Fade PlayableDirector.playableAsset Timelines/Fade",
                "call Fade PlayableDirector.Play", "wait 0.25");
            var group = Get<CanvasGroup>("Fade");
            Assert.Equal(1f, group.alpha);
            Run("wait 0.5"); // 0.77 s: the first two clips blend
            Assert.InRange(group.alpha, 0.55f, 0.6f);
            Run("wait 1");
            Assert.Equal(0.2f, group.alpha, 3);
            Run("wait 1");
            Assert.Equal(0.6f, group.alpha, 3);
        }

        /// <summary>
        /// Fills each helper with data for language ID 5 only, the ID the Arabic setting selects
        /// here, then checks English, switches to Arabic, back to English and finally to Japanese.
        /// The font, size and rect changers are run by hand through Apply after each switch, while
        /// the spacing and the logo clip follow the language change with no call.
        /// </summary>
        [Fact]
        public void LocalisationHelpersFollowTheLanguageToArabicAndBack()
        {
            Start("TranslationTextSpacing+TextMeshProUGUI", "LocalizeFontChanger+TextMeshProUGUI", "LocalizeFontSizeChanger+TextMeshProUGUI",
                "LocalizeRectTrChanger", "Logo", "LoadImageDelay+Image", "AddressableImageManager");
            Run("set TranslationTextSpacing TranslationTextSpacing.spacingDatas [{\"langID\":5,\"spacingData\":{\"line\":-20}}]",
                "set LocalizeFontSizeChanger LocalizeFontSizeChanger.fontSizeDatas [{\"langID\":5,\"fontSize\":28}]",
                "set LocalizeRectTrChanger LocalizeRectTrChanger.rectDatas [{\"langID\":5,\"rectData\":{\"anchoredPosition\":{\"x\":-120,\"y\":40}}}]");
            Run("set LocalizeFontChanger LocalizeFontChanger.fontDatas [{\"langID\":5,\"font\":\"Fonts/ArabicFont\"}]");
            // The logo's timeline has a single track with a single clip, whose animation is
            // checked by name.
            var clip = (AnimationPlayableAsset)((TimelineAsset)Get<PlayableDirector>("Logo").playableAsset).GetOutputTracks().Single().GetClips().Single().asset;
            Assert.Equal("logo_en", clip.clip.name);
            // A local function, so the current language is read each time Apply runs and passed to
            // ChangeRectTr as its argument.
            void Apply() => Run("call LocalizeFontChanger LocalizeFontChanger.StartProc", "call LocalizeFontSizeChanger LocalizeFontSizeChanger.StartProc",
                $"call LocalizeRectTrChanger LocalizeRectTrChanger.ChangeRectTr {Options.GetLanguage()}");
            var text = Get<TextMeshProUGUI>("LocalizeFontSizeChanger");
            Apply();
            // 36 is the text's own size, kept for any language without an entry.
            Assert.Equal(36f, text.fontSize);

            Run("call SettingManager SettingManager.SetGameLanguage arabic", "call LoadImageDelay LoadImageDelay.LoadSprite Photo/ep1_ar");
            Apply();
            Assert.Equal(-20f, Get<TextMeshProUGUI>("TranslationTextSpacing").lineSpacing);
            Assert.Equal("ArabicFont", Get<TextMeshProUGUI>("LocalizeFontChanger").font.name);
            Assert.Equal(28f, text.fontSize);
            Assert.Equal(new Vector2(-120, 40), Get<RectTransform>("LocalizeRectTrChanger").anchoredPosition);
            Assert.Equal("logo_ar", clip.clip.name);
            Assert.Equal("ep1_ar", Get<Image>("LoadImageDelay").sprite.name);
            Assert.True(Get<Image>("LoadImageDelay").sprite != null); // still loaded while it is shown
            Run("call LoadImageDelay LoadImageDelay.LoadSpriteCompletion Photo/ep1_en");
            Assert.True(Get<Image>("LoadImageDelay").sprite != null);
            Sprite loaded = null;
            // async void writes the result into loaded; the wait below lets the engine loop finish
            // the load before loaded is read.
            async void Load() => loaded = await AddressableImageManager.s_Instance.LoadImage("Photo/ep1_en");
            Load();
            Run("wait 0.1");
            Assert.Equal("ep1_en", loaded.name);

            Run("call SettingManager SettingManager.SetGameLanguage english");
            Apply();
            // Back in English each helper returns to its default: no line spacing, no font, size
            // 36 and the rect at zero.
            Assert.Equal(0f, Get<TextMeshProUGUI>("TranslationTextSpacing").lineSpacing);
            Assert.Null(Get<TextMeshProUGUI>("LocalizeFontChanger").font);
            Assert.Equal(36f, text.fontSize);
            Assert.Equal(Vector2.zero, Get<RectTransform>("LocalizeRectTrChanger").anchoredPosition);
            Assert.Equal("logo_en", clip.clip.name);

            // JapaneseTextOff and NotJapaneseString are added after Japanese is chosen, and each
            // one sets its object's CanvasGroup alpha to 0.
            Run("call SettingManager SettingManager.SetGameLanguage japanese", "add LocalizeRectTrChanger CanvasGroup", "add LocalizeRectTrChanger JapaneseTextOff",
                "add LoadImageDelay CanvasGroup", "add LoadImageDelay NotJapaneseString");
            Assert.Equal(0f, Get<CanvasGroup>("LocalizeRectTrChanger").alpha);
            Assert.Equal(0f, Get<CanvasGroup>("LoadImageDelay").alpha);
        }

        /// <summary>
        /// While DefaultInput exists only the Default map is on, movie skipping is on and start is
        /// selected. Once it is destroyed the InGame map is on too and skipping is off. The logo
        /// video is then started by hand, hides its cover and has stopped playing three seconds
        /// later.
        /// </summary>
        [Fact]
        public void InputClassesSwitchMapsAndTheLogoVideoPlaysToItsEnd()
        {
            Start("DefaultInput", "DebugInput", "LogoVideoPlayer");
            var rewired = ACInputRewired.instance;
            Assert.Equal("Default", rewired.GetNowEnabledMapName());
            Assert.True(rewired.isMovieSkip);
            Assert.Equal("start", EventSystem.current.currentSelectedGameObject.name);
            // Destroy takes effect at the end of the frame, hence the wait before the maps are
            // read.
            Object.Destroy(HostScene.Find("DefaultInput"));
            Run("wait 0.1");
            Assert.Equal("Default, InGame", rewired.GetNowEnabledMapName());
            Assert.False(rewired.isMovieSkip);

            Run("set LogoVideoPlayer/player VideoPlayer.clip Movie/Logo", "call LogoVideoPlayer LogoVideoPlayer.ManualStart", "wait 0.1");
            Assert.Contains("LogoVideoPlayer Start end", Output.ToString());
            Assert.Equal(0f, Get<CanvasGroup>("LogoVideoPlayer/coverGroup").alpha);
            Run("wait 3");
            Assert.False(Get<UnityEngine.Video.VideoPlayer>("LogoVideoPlayer/player").isPlaying);
        }

        /// <summary>
        /// DocUIDebug gives items 1 and 2 at start. GetITems gives item 2 back after it is removed,
        /// and SNSFlagOn with Debug3 add items 4 and 5 and set variables 10 and 7. The reporter is
        /// then pointed at a local listener, and adding a SpriteFadeOuter where no SpriteRenderer
        /// exists raises the exception whose message it posts as JSON with an empty stack trace.
        /// </summary>
        [Fact]
        public void DebugToolsGrantItemsSetFlagsAndReportErrorsToTheWebhook()
        {
            {
                Start("DocUIDebug", "MonoBehaviouDebug", "DiscordBugReporter");
                Assert.Equal(new[] { 1, 2 }, KickStarter.runtimeInventory.localItems.Select(i => i.id));
                Assert.Contains("MonoBehaviouDebugがアクティブになりました。", Output.ToString());

                KickStarter.runtimeInventory.Remove(2);
                GlobalVariables.SetIntegerValue(6, 1); // QuestID
                Run("call SRDebugger SROptions.GetITems", "wait 2");
                Assert.Equal(new[] { 1, 2 }, KickStarter.runtimeInventory.localItems.Select(i => i.id));
                Run("call SRDebugger SROptions.SNSFlagOn", "call SRDebugger SROptions.Debug3");
                Assert.Equal(new[] { 1, 2, 4, 5 }, KickStarter.runtimeInventory.localItems.Select(i => i.id).OrderBy(i => i));
                Assert.True(GlobalVariables.GetVariable(10).BooleanValue);
                Assert.True(GlobalVariables.GetVariable(7).BooleanValue);

                // Binding to port 0 lets the system choose a free port; the probe is stopped so
                // HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                using var listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                // Waits for one request, reads its body, answers 204 and yields the body text.
                var body = listener.GetContextAsync().ContinueWith(t =>
                {
                    var s = new StreamReader(t.Result.Request.InputStream).ReadToEnd();
                    t.Result.Response.StatusCode = 204; t.Result.Response.Close();
                    return s;
                });
                Run($"set DiscordBugReporter DiscordBugReporter.webhookUrl http://127.0.0.1:{port}/hook", "add DiscordBugReporter SpriteFadeOuter");
                // Polls in 0.05 s steps, at most 100 times, so the engine loop keeps running while
                // the post is sent.
                for (int i = 0; i < 100 && !body.IsCompleted; i++) Run("wait 0.05");
                Assert.Equal("{\"content\":\"Exception: SpriteRendererコンポーネントが見つかりません。\\nStackTrace: \"}", body.Result);
            }
        }
    }
}
