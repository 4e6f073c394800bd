/*
 * Shows the person diagram's photos, reveals each one when the matching person item is held, and
 * opens the detail panel when a visible photo is clicked. Init wires each photo once and fills its
 * model from the inventory manager's item definitions. ReinitScene and ReinitEpisode only
 * recompute which photos are visible. While the component is enabled, an inventory add fades in
 * the matching photo and then refreshes DocDiagram's navigation. The writing button looks up the
 * _Logic object and runs the Interaction found for the first photo whose person is not yet held.
 */
using DG.Tweening;
using System;
using System.Linq;
using AC;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class DocDiagramView : MonoBehaviour
{

    [SerializeField] private Transform photos;
    [SerializeField] private Button _writingButton;

    private GameObject _logic;
    private IDisposable _disposable;
    private GameObject _interaction;
    public DocDiagram DocDiagram { get; set; }
    public DocPeopleDetail DocDiagramDetail { get; set; }

    #region 関数

    public void Init()
    {
        SetPhoto(true);
        // Clicks within 500 ms of the last accepted one are dropped, and AddTo ties the
        // subscription to the button's lifetime.
        _disposable = _writingButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromMilliseconds(500)).Subscribe(_ =>
            {
                // CheckLogic must come first, since CheckInteraction searches under
                // _logic.transform.
                CheckLogic();
                GetInteract();
                // _interaction is only assigned when GetInteract finds a match, so without one it
                // holds whatever was found before, or null.
                if (_interaction != null && _interaction.TryGetComponent(out Interaction interaction))
                {
                    Singleton<ACSoundSupporter>.s_Instance.InteractActionList("DocSelect");
                    interaction.Interact();
                }
            }).AddTo(_writingButton);
    }

    /// <summary>
    /// person.phpから遷移する
    /// </summary>
    public void ReinitScene()
    { 
        // Passing false skips the subscriptions and model setup that Init performs, so only photo
        // visibility is refreshed.
        SetPhoto(false);
    }

    /// <summary>
    /// フローから遷移する
    /// </summary>
    public void ReinitEpisode()
    {
        // Same visibility refresh as ReinitScene.
        SetPhoto(false);
    }

    //初期化処理
    private void SetPhoto(bool isInit)
    {
        // 1つではエラーが出るかもしれないのでTransformでなく、Transformの中のButtonを取る
        foreach (Transform t in photos)
        {
            // Children lacking a DocDiagramPhoto, or a Button anywhere beneath them, are skipped
            // entirely, visibility included.
            var photo = t.GetComponent<DocDiagramPhoto>();
            if (photo == null) continue;
            var photoButton = t.GetComponentInChildren<Button>();
            if (photoButton == null) continue;

            if (isInit)
            {
                // A click counts only when the photo is at full alpha, global variable 21 is true
                // and the detail panel's CanvasGroup is below full alpha. A hidden photo or an
                // already open panel therefore ignores clicks.
                photoButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(500))
                    .Where(x => photo.GetComponent<CanvasGroup>().alpha >= 1)
                    .Where(_ => GlobalVariables.GetBooleanValue(21, true))
                    .Where(_ => DocDiagramDetail.GetComponent<CanvasGroup>().alpha < 1.0f)
                    .Select(x => photo)
                    .Subscribe(p =>
                    {
                        Debug.Log("DocDragramView OnClickAsObservable");
                        // サウンド再生
                        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("DocTabOpen");
                        DocDiagram.ShowDetail(p.model.name, p.model.job, p.model.age, p.model.memo,
                            p.model.picture);
                        // Clicking marks the held item read and hides its new badge; with no
                        // runtime instance for invId, both are left unchanged.
                        var instance = KickStarter.runtimeInventory.GetInstance(p.model.invId);
                        if (instance != null)
                        {
                            instance.AlreadyRead = true;
                            p.SetNewIconVisible(false);
                        }
                    }).AddTo(photoButton);

                var peopleId = SelrotecCommonFunc.GetDocType("人物");
                // Searches the inventory manager's item definitions, not the held items, so a
                // model is built even for a person not yet collected. The first item whose
                // ObjectiveID property matches the person type and whose label equals PeopleID is
                // used.
                var invItem = KickStarter.inventoryManager.items.Where(x =>
                    x.GetProperty("ObjectiveID").IntegerValue == peopleId && x.label == photo.PeopleID).FirstOrDefault();
                if (invItem != null)
                {
                    // Name, job (property 1), age (0) and memo (16) are translated into the
                    // current language and then passed through CustomTagReplace.
                    var name =
                        KickStarter.runtimeLanguages.GetTranslation(invItem.altLabel, invItem.lineID, Options.GetLanguage());
                    var job = invItem.GetProperty(1);
                    var age = invItem.GetProperty(0);
                    var memo = invItem.GetProperty(16);
                    var jobValue =
                        KickStarter.runtimeLanguages.GetTranslation(job.TextValue, job.textValLineID, Options.GetLanguage());
                    var ageValue =
                        KickStarter.runtimeLanguages.GetTranslation(age.TextValue, age.textValLineID, Options.GetLanguage());
                    var memoValue =
                        KickStarter.runtimeLanguages.GetTranslation(memo.TextValue, memo.textValLineID,
                            Options.GetLanguage());

                    name = SelrotecCommonFunc.CustomTagReplace(name);
                    jobValue = SelrotecCommonFunc.CustomTagReplace(jobValue);
                    ageValue = SelrotecCommonFunc.CustomTagReplace(ageValue);
                    memoValue = SelrotecCommonFunc.CustomTagReplace(memoValue);
                    var picture = invItem.tex;
                    var model = new DocDiagramModel
                    {
                        invId = invItem.id,
                        name = name,
                        job = jobValue,
                        age = ageValue,
                        memo = memoValue,
                        picture = picture,
                        order = invItem.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue,
                        selected = false,
                    };
                    photo.model = model;
                    var instance = KickStarter.runtimeInventory.GetInstance(photo.model.invId);
                    if (instance != null)
                    {
                        // The badge shows while the held item is unread; if the person is not held
                        // yet, the badge keeps its current state.
                        photo.SetNewIconVisible(!instance.AlreadyRead);
                    }
                }
            }
            
            var photoCanvas = new CanvasGroup();
            //写真を見つける
            if (photo.TryGetComponent(out photoCanvas))
            {
                // A photo gets full alpha when any held item's label equals its PeopleID and zero
                // otherwise; with no such item its alpha becomes 0 and the click filter above
                // blocks it.
                if (KickStarter.runtimeInventory.localItems.Where(x => x.label == photo.PeopleID).Count() == 0)
                {
                    photoCanvas.alpha = 0;
                }
                else
                {
                    photoCanvas.alpha = 1;
                }
            }
        }
    }

    private void OnEnable()
    {
        // Listening only while enabled means items added while the diagram is inactive get no
        // fade; the next SetPhoto sets their alpha directly.
        EventManager.OnInventoryAdd += OnInventoryAdd;
    }

    private void OnDisable()
    {
        EventManager.OnInventoryAdd -= OnInventoryAdd;
    }

    private void OnInventoryAdd(AC.InvItem invItem, int amount)
    {
        var key = invItem.label;
        foreach (var t in photos)
        {
            DocDiagramPhoto photo = ((Transform) t).GetComponent<DocDiagramPhoto>();
            if (photo == null) continue;

            var value = photo.PeopleID;
            // Matching uses an exact label comparison against PeopleID, the same key SetPhoto uses
            // for visibility.
            if (key == value)
            {
                var photoCanvas = new CanvasGroup();
                if (photo.TryGetComponent(out photoCanvas))
                {
                    // Navigation is refreshed only after the one-second fade ends, when the photo
                    // is at full alpha.
                    photoCanvas.DOFade(1f, 1f)
                        .OnComplete(() =>
                        {
                            DocDiagram.UpdateNavigation();
                        });
                }
            }
        }
    }

    /// <summary>
    /// キャラクターを見つける
    /// </summary>
    private void GetInteract()
    {
        bool isFind = false;
        GameObject interaction = null;
        foreach (Transform t in photos)
        {
            var photo = t.GetComponent<DocDiagramPhoto>();
            //記事の人物の情報がない場合は何もしない
            if (photo == null) continue;
            //ローカルアイテムリストに名前がなかった場合
            if (KickStarter.runtimeInventory.localItems.Where(x => x.label == photo.PeopleID).Count() != 0) continue;
            //インタラクションを見つけているか
            if (isFind == false)
            {
                // Only photos whose person is not held are considered, and the first one with an
                // interaction wins; later photos are not searched.
                interaction = CheckInteraction(photo);
                if (interaction != null)
                {
                    _interaction = interaction;
                    isFind = true;
                }
            }
        }
    }

    private bool SetWritingButton()
    {
        //文章を追記するボタンを押せるか
        if (SelrotecCommonFunc.GetPeopleBadgeCount() > 0)
        {
            // Shown and true when the badge count is above zero, hidden and false at zero or
            // below.
            _writingButton.gameObject.SetActive(true);
            return true;
        }
        else
        {
            _writingButton.gameObject.SetActive(false);
            return false;
        }
    }

    /// <summary>
    /// Logicを見つける
    /// </summary>
    private void CheckLogic()
    {
        
        try
        {
            // If the path is not found, _logic keeps its earlier value, and any exception from the
            // search is ignored.
            var logic = UtilGameObject.Find<GameObject>($"_SetGeometry/人物相関図/_Logic");
            if (logic != null)
            {
                _logic = logic;
            }
        }
        catch(Exception e)
        { 
        }
    }

    /// <summary>
    /// インタラクションを見つける
    /// </summary>
    /// <param name="photo">人物の画像</param>
    /// <returns>インタラクションの名前</returns>
    private GameObject CheckInteraction(DocDiagramPhoto photo)
    {
        GameObject interaction = null;

        try 
        {
            // The object name is PeopleID with the "[人物]" marker removed; e.g. a PeopleID of
            // "[人物]Name" gives "Interaction: Name", searched under _logic.
            var peopleName = photo.PeopleID.Replace("[人物]", "");
            var chr = UtilGameObject.Find<GameObject>($"Interaction: " + peopleName, true, _logic.transform);
            if (chr != null)
            {
                interaction = chr;
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one from _logic never having been found, yields null, and
            // GetInteract then tries the next photo.
            interaction = null;
        }

        return interaction;
    }

    #endregion

    public int episode = 1;
}
