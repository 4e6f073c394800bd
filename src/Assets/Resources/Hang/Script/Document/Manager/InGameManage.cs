#define UNITY

using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

#if UNITY
using PixelCrushers;
using AC;
using DG.Tweening;

using System;
using TMPro;

using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UnityEngine.SceneManagement;
using Febucci.UI;
using SVGImporter;
using MoreMountains.Feedbacks;
using Rewired;
using Rewired.Integration.UnityUI;
#endif

public class InGameManage : MonoBehaviour
{
    private bool isInit;
    private bool boSmartphoneCall;
    public RectTransform smartphoneCall;              
    public Button btnSmartphone;

    private bool boSense;
    public RectTransform sense;
    public Button btnSense;
    public Animator animSense;

    private bool boDoc;
    public RectTransform doc;
    public Button btnDoc;

    private bool boDocButton;
    public Button btnOption;

    private int senseNow;
    private int senseMax;


    public GameObject senseArrow;
    public GameObject docArrow;
    public GameObject todoControlArrow;

    

    MMF_Player ar_on;
    MMF_Player ar_off;

    

    public RectTransform layout_Panel;
    public RectTransform panel_info;
    public GameObject infoCell;
    
    public InGameInfoFlash flash;
    public InGameInfoGuide infoGuide;
    private bool showInfo = false;
    private ReactiveProperty<int> selectableInfos = new ReactiveProperty<int> (0);

    public bool isFusenProc;





    void OnMenuTurnOn(AC.Menu _menu, bool isInstant)
    {
        if(_menu.title.CompareTo("InGame") != 0)
        {
            return;
        }
        

        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("FusenAppear");


        if(AC.GlobalVariables.GetVariable((int)AC.GlobalVariables.General.ToDo完了, false).BooleanValue) {
            selectableInfos.Value = 0;
        }
        infoGuide.gameObject.SetActive(selectableInfos.Value > 0);
        
        OnStart();
        OnInfo();
        ShowInfo();
    }

    void OnMenuTurnOff(AC.Menu _menu, bool isInstant)
    {
        if(_menu.title.CompareTo("Brain") == 0)
        {
            return;
        }


        if(_menu.title.CompareTo("InGame") != 0)
        {
            return;
        }

        HideInfo();
    }

    void OnStart()
    {
        if(SceneManager.GetActiveScene().name.Contains("Thinking") == false)
        {
            if(AC.GlobalVariables.GetBooleanValue((int)AC.GlobalVariables.General.携帯解禁, true) && boSmartphoneCall == false)
            {
                boSmartphoneCall = true;
                smartphoneCall.DOAnchorPosY(smartphoneCall.sizeDelta.y, 0.5f).SetRelative(true).SetEase(Ease.OutBounce);
            }


            if(boDoc == false)
            {
                if(AC.GlobalVariables.GetBooleanValue((int)AC.GlobalVariables.General.オンライン捜査, true))
                {
                    boDoc = true;
                    doc.GetComponent<CanvasGroup>().alpha = 1.0f;
                    doc.anchoredPosition = new Vector2(0, 0);
                

                    if(AC.GlobalVariables.GetBooleanValue((int)AC.GlobalVariables.General.オンライン捜査矢印, true))
                    {
                        docArrow.SetActive(true);
                    }
                } 
                else 
                {
                    doc.GetComponent<CanvasGroup>().alpha = 0;
                }
            }

            
            if(boSense == false)
            {
                if(AC.GlobalVariables.GetBooleanValue((int)AC.GlobalVariables.General.センス, true))
                {
                    boSense = true;
                    sense.anchoredPosition = new Vector2(0, 0);

                    if(AC.GlobalVariables.GetBooleanValue((int)AC.GlobalVariables.General.センス矢印, true))
                    {
                        senseArrow.SetActive(true);
                    }

                }
                else 
                {
                    sense.gameObject.SetActive(false);
                }
            }

            if(boDocButton == false)
            {
                if(AC.GlobalVariables.GetBooleanValue((int)AC.GlobalVariables.General.検証表示, true))
                {
                    boDocButton = true;
                }
            }

        }

        

        CheckSceneSense();
        // センスアイコンを更新する
        {
            var senseNow = Singleton<IntractIconManager>.s_Instance.IsSenseVirtualOn;
            ChangeSenseIcon(senseNow, true);
        }
    }

    void OnInfo()
    {
        if(isOnInfo)
        { 
            return;
        }
        isOnInfo = true;


        List<GameObject> delObjs = new List<GameObject>();
        foreach(Transform child in panel_info.transform)
        {
            delObjs.Add(child.gameObject);
        }

        foreach(GameObject delObj in delObjs)
        {
            if(delObj.GetComponent<InGameInfoCell>())
            {
                delObj.GetComponent<InGameInfoCell>().DestroyBefore();
            }
            UnityEngine.GameObject.Destroy(delObj);
        }



        int nowid = AC.GlobalVariables.GetIntegerValue((int)AC.GlobalVariables.General.Debate番号, true);
        List<AC.InvItem> badgeitems = AC.KickStarter.runtimeInventory.localItems.Where(x => x.GetProperty("ObjectiveID").IntegerValue == nowid && x.GetProperty("viewBadge").BooleanValue == true).ToList<AC.InvItem>();

        List<InvItem> subItems = AC.KickStarter.runtimeInventory.localItems.Where(x => x.GetProperty("ObjectiveID").IntegerValue == nowid || x.GetProperty("ObjectiveID").IntegerValue == 998).ToList<AC.InvItem>();
        foreach(AC.InvItem item in badgeitems)
        {
            if(AC.KickStarter.runtimeInventory.GetCount(item.id) > 0)
            {
                AddBadge(item, subItems);
            }
        }

        selectableInfos.Subscribe(async x => {
            Debug.Log("selectableInfos = " + x);

            infoGuide.gameObject.SetActive(x > 0);
            
            if(x > 0 && GlobalVariables.GetVariable("TutorialTodoView", false).BooleanValue)
            {
                // 情報があったらガイドを出す。


                var inputType = InputSourceSeeker.instance.CurrentInputSource;
                Debug.Log("inputType = " + inputType);
                if (inputType != InputSourceType.MouseOrTap) {
                    todoControlArrow.SetActive(true);
                    
                    await UniTask.DelayFrame(1);
                    
                    todoControlArrow.GetComponent<LocalizeRectTrChanger>().ChangeRectTr(Options.GetLanguage());

                    todoControlArrow.GetComponent<RectTransform>().DOLocalMoveX(-30f, 0.3f, true).SetRelative(true).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetLink(todoControlArrow);
                } else {
                    layout_Panel.GetComponent<InfoInput>().ShowArrow();
                }
            }
        }).AddTo(this);
    }

    public void CloseTodoArrow() {
        GlobalVariables.SetBooleanValue(36, false, true);
        
        todoControlArrow.SetActive(false);
        
        layout_Panel.GetComponent<InfoInput>().HideArrow();
    }


    private Subject<uint> _showSubject = new Subject<uint>();
    private Subject<uint> _hideSubject = new Subject<uint>();

    
    void OnBeforeChangeScene(string nextSceneName)
    {
        Debug.Log("OnBeforeChangeScene");


        // センスの状態をリセットする
        ChangeSenseIcon(false, false);
        Singleton<IntractIconManager>.s_Instance.IsSenseVirtualOn = false ;
        try {
            
            AC.Player pl = AC.KickStarter.player;
            if(pl.GetComponent<PlayerSense>().nowSense == true) {
                pl.GetComponent<PlayerSense>().Sense(true);
            }
        } catch(Exception e) {
            Debug.Log(e.Message);
        }

        // InfoListをクリアする
        try {
            
            bool noCleared = true;
            bool bocomp = GlobalVariables.GetBooleanValue((int)GlobalVariables.General.ToDo完了, true);
            int nowid = AC.GlobalVariables.GetIntegerValue((int)AC.GlobalVariables.General.Debate番号, true);
            Debug.Log("bocomp = " + bocomp + " nowid = " + nowid);
            if(!bocomp && nowid >0) {

                // しかもゴールが達成されていない場合は消さない
                
                ObjectiveState state =KickStarter.runtimeObjectives.GetObjectiveState(nowid);
            
                if(state != null) {
                    if(state.stateType != ObjectiveStateType.Complete) {
                        noCleared =false;
                    }
                }
            }

            if(noCleared) {

                List<GameObject> delObjs = new List<GameObject>();
                foreach(Transform child in panel_info.transform)
                {
                    delObjs.Add(child.gameObject);
                }

                foreach(GameObject delObj in delObjs)
                {
                    if(delObj.GetComponent<InGameInfoCell>())
                    {
                        delObj.GetComponent<InGameInfoCell>().DestroyBefore();
                    }
                    UnityEngine.GameObject.Destroy(delObj);
                }
            }
        } catch(Exception e){
            
        }
        
    }

    void OnAfterChangeScene(LoadingGame loadingGame)
    {
        CheckSceneSense();
    }
    

    void CheckSceneSense()
    {
        try {
            GameObject NormalVolume = UtilGameObject.Find<GameObject>("NormalVolume");
            ar_on = UtilGameObject.Find<MMF_Player>("ar_on", true, NormalVolume.transform);
            ar_off = UtilGameObject.Find<MMF_Player>("ar_off", true, NormalVolume.transform);
        } catch(Exception e) {
            Debug.Log(e.ToString());
        }
    }
    
    void CalcSceneSense()
    {
        try {
            senseNow = 0;
            senseMax = 0;
            GameObject setGeometry = UtilGameObject.Find<GameObject>("_SetGeometry");
            foreach(Transform g in setGeometry.transform) 
            {
                if(g.GetComponent<ObjectManager>())
                {
                    // _Unknownおよび_intangibleから取得を行う必要があると思われるが、無理な設計になってしまうため処理しない
                    if(g.GetComponent<ObjectManager>().isIgnore == false)
                    {
                        // _Senseのみ認識を行う
                        if(g.GetComponent<ObjectManager>().hotspot.GetComponent<Hotspot>().IsOn())
                        {
                            senseNow++;
                        }
                        senseMax++;
                    }
                }
            }
        } catch(Exception e) {

        }
    }

    void OnDestroy()
    {

        EventManager.OnVariableChange -= OnVariableChange;
        EventManager.OnObjectiveUpdate -= OnObjectiveUpdate;
        EventManager.OnBeforeSaving -= OnBeforeSaving;
        EventManager.OnFinishSaving -= OnFinishSaving;
        EventManager.OnFinishLoading -= OnFinishLoading;
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
        EventManager.OnBeforeChangeScene -= OnBeforeChangeScene;
        EventManager.OnAfterChangeScene -= OnAfterChangeScene;
        EventManager.OnInventoryAdd -= OnInventoryAdd;
        EventManager.OnEndConversation -= OnEndConversation;

    }

    void OnEnable()
    {
        // UpdateAsObservableに必要な場所であるため、再度次に呼び出した処理をされるのを拒否します。
        
        if(isInit)
        {
            return ;
        }
        isInit = true;


        EventManager.OnVariableChange += OnVariableChange;
        EventManager.OnObjectiveUpdate += OnObjectiveUpdate;
        EventManager.OnBeforeSaving += OnBeforeSaving;
        EventManager.OnFinishSaving += OnFinishSaving;
        EventManager.OnFinishLoading += OnFinishLoading;
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
        EventManager.OnBeforeChangeScene  +=OnBeforeChangeScene;
        EventManager.OnAfterChangeScene  +=OnAfterChangeScene;
        EventManager.OnInventoryAdd += OnInventoryAdd;
        EventManager.OnEndConversation += OnEndConversation;

        btnDoc.OnClickAsObservable()
        .TakeUntilDestroy(this)
        .Where(_ => PlayerMenus.GetMenuWithName("InGame").IsOn())
        .Subscribe(async _ => {
            
            if(docArrow.activeSelf == true)
            {
                docArrow.SetActive(false);
                GlobalVariables.SetBooleanValue((int)GlobalVariables.General.オンライン捜査矢印, false, true);
            }
        });

        btnSmartphone.OnClickAsObservable()
        .TakeUntilDestroy(this)
        .ThrottleFirstFrame(10)
        .Where(x => boSmartphoneCall)
        .Subscribe(x => {
            var phoneCutscene = UtilGameObject.Find<Cutscene>("SmartphoneCutscene");
            if(phoneCutscene) {
                phoneCutscene.Interact();
            }
            GlobalVariables.SetBooleanValue((int)GlobalVariables.General.携帯解禁, false, true);
            boSmartphoneCall = false;
            smartphoneCall.anchoredPosition = new Vector2(smartphoneCall.anchoredPosition.x, -1.0f * smartphoneCall.sizeDelta.y);
        });

        btnSense.OnClickAsObservable()
        .TakeUntilDestroy(this)
        .Where(_ => PlayerMenus.GetMenuWithName("InGame").IsOn() && KickStarter.stateHandler.IsInGameplay())
        .ThrottleFirst(TimeSpan.FromMilliseconds(1000), Scheduler.MainThreadIgnoreTimeScale)
        .Where(x => btnSense.interactable == true)
        .Subscribe(async _ => {

            btnSense.interactable = false;
            btnOption.interactable = false;
            // リロードの操作を有効になったことで、MenuSystemにてゲームプレイ状態外となるため、リロードを行うことができない。
            // さらに、MenuDisableInputがある場合、強制的にゲームプレイに戻されてしまう問題点がある。→StateHandlerを泣く書き換えることで対処をした。
            KickStarter.stateHandler.SetMovementSystem(false);

            // 走っていた場合は、走っているモーションが有効になっていた場合であるので強制終了が必要となります。
            KickStarter.playerInteraction.StopMovingToHotspot();
            KickStarter.player.EndPath();
            
            // レイとかの処理が行われることで、正しく描写を行うことができない
            await UniTask.Delay(100);

            if(senseArrow.activeSelf == true)
            {
                senseArrow.SetActive(false);
                GlobalVariables.SetBooleanValue((int)GlobalVariables.General.センス矢印, false, true);
            }
                        // チュートリアル中の場合は、強制的にセンスONにする機能を作る
            if(GlobalVariables.GetBooleanValue((int)GlobalVariables.General.完成フラグ, true) == false)
            {
                UtilGameObject.Find<GameObject>("_Cutscenes/30_SenseOpen1", false, null).GetComponent<Cutscene>().Interact();
                await UniTask.WaitUntil(()=>{
                        return GlobalVariables.GetBooleanValue((int)GlobalVariables.General.Tutorialセンスオン, true) == true;
                    });
            }


            // ボタンを押したよ
            // センスのon/off判定
            var senseState = Singleton<IntractIconManager>.s_Instance.IsSenseVirtualOn;
                    
            // アイコンがonであれば、offにしてonのアニメーションが行われる

            // ステートを入力ステートをoffにする
            KickStarter.stateHandler.SetInputSystem(false);

            // プレイヤーの動き
            await UniTask.DelayFrame(1);
            KickStarter.player.GetComponent<PlayerSense>().Sense(senseState);
            
            if(senseState)
            {
                ar_off.PlayFeedbacks();
                ChangeSenseIcon(false, false);
            } else {
                ar_on.PlayFeedbacks();
                ChangeSenseIcon(true, false);
            }


            await UniTask.Delay(500);

            // 茶色い靄の描画
            if(senseState)
            {
                KickStarter.mainCamera.Camera.cullingMask &= ~(1 << LayerMask.NameToLayer("VirtualGeometry")); 
                
                GameObject stgGeo = Singleton<IntractIconManager>.s_Instance.senseGeometry;
                foreach(Transform child in stgGeo.transform)
                {
                    var hotspot = child.GetComponentInChildren<AC.Hotspot>();
                    if(hotspot)
                    {
                        // hotspotをonにする
                        hotspot.TurnOn();
                        var particle = hotspot.GetComponentInChildren<ParticleSystem>();
                        if(particle != null)
                        {
                            particle.gameObject.SetActive(false);
                        }

                        // ObjectManagerを検索し、背景モザイク描写を有効にする。
                        if(child.GetComponent<ObjectManager>())
                        {
                            child.GetComponent<ObjectManager>().unknown.SetActive(true);
                            child.GetComponent<ObjectManager>().staging.SetActive(false);
                        } else if(child.GetComponentInChildren<SpriteRenderer>()) {
                            child.GetComponentInChildren<SpriteRenderer>().sharedMaterial.SetFloat("_GreyscaleBlend", 0.0f);
                        }
                    }

                }
            } else {
                KickStarter.mainCamera.Camera.cullingMask = -1; 
                
                GameObject stgGeo = Singleton<IntractIconManager>.s_Instance.senseGeometry;
                foreach(Transform child in stgGeo.transform)
                {
                    var hotspot = child.GetComponentInChildren<AC.Hotspot>();
                    if(hotspot)
                    {
                        // hotspotをoffにする
                        hotspot.TurnOff();
                        var particle = hotspot.GetComponentInChildren<ParticleSystem>();
                        if(particle != null)
                        {
                            particle.gameObject.SetActive(false);
                        }

                        // ObjectManagerを検索し、背景モザイク描写を無効にする。
                        if(child.GetComponent<ObjectManager>())
                        {
                            child.GetComponent<ObjectManager>().unknown.SetActive(false);
                            child.GetComponent<ObjectManager>().staging.SetActive(false);
                        } else if(child.GetComponentInChildren<SpriteRenderer>()) {
                            child.GetComponentInChildren<SpriteRenderer>().sharedMaterial.SetFloat("_GreyscaleBlend", 1.0f);
                        }
                    }
                }
            }

            foreach(Transform child in Singleton<IntractIconManager>.s_Instance.senseVirtualGeometry.transform)
            {
                var hotspot = child.GetComponentInChildren<AC.Hotspot>();
                if(hotspot)
                {
                    if(!senseState)
                    {
                        // hotspotをonにする
                        hotspot.TurnOn();
                    } else {
                        // hotspotをoffにする
                        hotspot.TurnOff();
                    }
                }
            }

            await UniTask.DelayFrame(1);

            // ステートを入力ステートをokにする
            KickStarter.stateHandler.SetInputSystem(true);
                         
            // センスのon/off設定をひっくりかえす
            Singleton<IntractIconManager>.s_Instance.IsSenseVirtualOn = !senseState;

            // 後処理
            if(GlobalVariables.GetBooleanValue((int)GlobalVariables.General.完成フラグ, true) == false)
            {
                UtilGameObject.Find<GameObject>("_Cutscenes/40_SenseOpen2", false, null).GetComponent<Cutscene>().Interact();
            }
            await UniTask.DelayFrame(1);

            KickStarter.stateHandler.SetMovementSystem(true);
            KickStarter.stateHandler.SetInteractionSystem(true);

            await UniTask.Delay(300);

            btnSense.interactable = true;
            btnOption.interactable = true;
        });
        

        // 時間の固定がなされた条件もココに書かねばならないことが判明
        this.UpdateAsObservable().TakeUntilDestroy(this)
        .Where(_ => KickStarter.player.GetMoveSpeed(false) <= 0 )
        .Where(_ => showInfo == false)
        .Subscribe(_ => {
            ShowInfo();
        });

        this.UpdateAsObservable().TakeUntilDestroy(this)
        .Where(_ => KickStarter.player.GetMoveSpeed(false) > 0 )
        .Where(_ => showInfo == true)
        .Subscribe(_ => {
            
            HideInfo();
        });
    }


    bool isOnInfo = false;



    private async void OnVariableChange(GVar variable)
    {
        if(!variable.IsGlobalVariable())
        {
            return ;
        }

        if(variable.label == "TutorialScanView")
        {
            Debug.Log("TutorialScanView = " + variable.BooleanValue);
        }

        switch((GlobalVariables.General)variable.id)
        {
            case GlobalVariables.General.携帯解禁:
                {
                    // 携帯解禁
                    if(variable.BooleanValue && boSmartphoneCall == false)
                    {
                        boSmartphoneCall = true;
                        smartphoneCall.DOAnchorPosY(smartphoneCall.sizeDelta.y, 0.5f).SetRelative(true).SetEase(Ease.OutBounce);
                    }
                }
                break;
            case GlobalVariables.General.オンライン捜査:
                {
                    // オンライン捜査
                    if(variable.BooleanValue && boDoc == false)
                    {
                        boDoc = true;
                        doc.GetComponent<CanvasGroup>().alpha = 1.0f;
                        doc.DOAnchorPosX(doc.sizeDelta.x, 0.5f).SetRelative(true).SetEase(Ease.OutBounce);
                        docArrow.SetActive(true);
                    } 
                    else if(variable.BooleanValue)
                    {
                        doc.gameObject.SetActive(true);
                        doc.GetComponent<CanvasGroup>().alpha = 1.0f;
                    } 
                    else if(!variable.BooleanValue)
                    {
                        doc.gameObject.SetActive(false);
                        doc.GetComponent<CanvasGroup>().alpha = 0.0f;
                    }
                }
                break;
            case GlobalVariables.General.センス:
                {
                     // センス
                    if(variable.BooleanValue && boSense == false)
                    {
                        boSense = true;

                        if(sense.gameObject.activeSelf == false)
                        {
                            sense.gameObject.SetActive(true);
                        }
                        sense.DOAnchorPosY(sense.sizeDelta.y, 0.5f).SetRelative(true).SetEase(Ease.OutBounce);

                        await UniTask.Delay(1000, true);

                        if(GlobalVariables.GetBooleanValue((int)GlobalVariables.General.センス矢印, true))
                        {
                            senseArrow.SetActive(true);
                        }
                    } 
                    else if(variable.BooleanValue)
                    {
                        sense.gameObject.SetActive(true);
                    }
                    else if(!variable.BooleanValue)
                    {
                        sense.gameObject.SetActive(false);
                    }
                }
                break;
            case GlobalVariables.General.検証表示:
                {
                     // 検証用ボタン
                    if(variable.BooleanValue && boDocButton == false)
                    {
                        boDocButton = true;
                    }
                }
                break;
        }
    }

    public void ChangeSenseIcon(bool isOn, bool instant)
    {
        if(instant)
        {
            if(isOn)
            {
                animSense.SetTrigger("InstantOn");
            } else {
                animSense.SetTrigger("InstantOff");
            }
        } else {
            if(isOn)
            {
                animSense.SetTrigger("On");
            } else {
                animSense.SetTrigger("Off");
            }
        }

    }


    /// <summary>
    /// 調査ステートが変更されるごとに更新されます
    /// ※複数の事象が順番に呼ばれるかは不明,呼ばれないと思う
    /// </summary>
    /// <param name="objective"></param>
    /// <param name="state"></param>
    void OnObjectiveUpdate( Objective objective, ObjectiveState state)
    {

        Debug.Log("OnObjectiveUpdate : " + objective.ID);
        if(state.stateType == ObjectiveStateType.Complete)
        {
            Debug.Log("OnObjectiveUpdate : " + objective.ID + " Completed");
            bool bocomp = AC.GlobalVariables.GetBooleanValue((int)AC.GlobalVariables.General.ToDo完了, true);

            int activeid = AC.GlobalVariables.GetIntegerValue((int)AC.GlobalVariables.General.Debate番号, true);
            if(!bocomp)
            {
                if(objective.ID == activeid)
                {       

                    AC.GlobalVariables.SetBooleanValue((int)AC.GlobalVariables.General.ToDo完了, true);
                }
            }

            List<GameObject> delObjs = new List<GameObject>();
            foreach(Transform child in panel_info.transform)
            {
                delObjs.Add(child.gameObject);
            }

            foreach(GameObject delObj in delObjs)
            {
                if(delObj.GetComponent<InGameInfoCell>())
                {
                    delObj.GetComponent<InGameInfoCell>().DestroyBefore();
                }
                UnityEngine.GameObject.Destroy(delObj);
            }
        } else if(state.stateType == ObjectiveStateType.Active) {
            Debug.Log("OnObjectiveUpdate : " + objective.ID + " Active");
            AC.GlobalVariables.SetBooleanValue((int)AC.GlobalVariables.General.ToDo完了, false);
        }

    }

    private void OnBeforeSaving(int saveID)
    {
        // セーブが呼ばれた時に情報を出す。
        Debug.Log("Saveing...");
    }


    private void OnFinishSaving(SaveFile saveFile)
    {
        
    }

    void OnFinishLoading()   
    {
        Debug.Log("FinishLoading...");
        OnInfo();
    }

    

    void OnInventoryAdd(InvItem invItem, int amount)
    {
        
        Scene currentScene = SceneManager.GetActiveScene();
        if(!currentScene.name.EndsWith("_Search") && !currentScene.name.EndsWith("_Search_2")) {
            return;
        }

        Debug.Log("OnInventoryAdd " + invItem.id + " : " + invItem.label + " = " + amount + " allcount=" + invItem.count);
        if(invItem.GetProperty("viewBadge").BooleanValue)
        {
            int nowid = AC.GlobalVariables.GetIntegerValue((int)AC.GlobalVariables.General.Debate番号, true);

            List<InvItem> subItems = AC.KickStarter.runtimeInventory.localItems.Where(x => x.GetProperty("ObjectiveID").IntegerValue == nowid || x.GetProperty("ObjectiveID").IntegerValue == 998).ToList<AC.InvItem>();

            AddBadge(invItem, subItems);
        }
    }

    /// <summary>
    /// バッチの追加処理を行う
    /// </summary>
    /// <param name="invItem"></param>
    void AddBadge(InvItem invItem, List<InvItem> subItems = null)
    {

        Debug.Log("AddBadge " + invItem.id + " : " + invItem.label);
        GameObject obj = GameObject.Instantiate(infoCell, panel_info.transform);
        obj.transform.SetSiblingIndex(0) ;
        var Cell = obj.GetComponent<InGameInfoCell>();
        Cell.inGameManage = this;

        string hint = KickStarter.runtimeLanguages.GetTranslation(invItem.GetProperty("hint").TextValue, invItem.GetProperty("hint").textValLineID, Options.GetLanguage(), AC_TextType.InventoryItemProperty);
    
        Cell.View(hint, invItem, subItems);

        
       
        _showSubject.ThrottleFirst(TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>{
            Cell.ShowInfo();
        }).AddTo(obj);
        
        _hideSubject.ThrottleFirst(TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>{
            Cell.HideInfo();
        }).AddTo(obj);

        Cell.ExSublect.First().Subscribe(_=> {
            flash.InfoFlash();
            selectableInfos.Value++; 
        }).AddTo(obj);
        Cell.ClickSublect.First().Subscribe(_ => {
            layout_Panel.GetComponent<InfoInput>().BackPanelDeactive();
            selectableInfos.Value--;
        }).AddTo(obj);

        
        
    }

    async void OnEndConversation(Conversation conversation)
    {
        Debug.Log("OnEndConversation " + conversation.name);   

    }


    /// <summary>
    /// 仮説
    /// </summary>
    /// <returns></returns>
    public async UniTask CheckMemoFlag()
    {
        
        if(KickStarter.stateHandler.CanInteract() == false)
        {
            return ;
        }

        DocResearchItems researchItemsLogic = null;
        try {
            researchItemsLogic = UtilGameObject.Find<DocResearchItems>("_SetGeometry/仮説/_Logic");
        } catch(Exception e) {
            
        }

        if(researchItemsLogic != null)
        {
            foreach(DocResearchItemMemoFlag docResearchItemMemoFlag in researchItemsLogic.memoFlags)
            {
                Debug.Log(docResearchItemMemoFlag.getID);
                if(KickStarter.runtimeInventory.GetCount(docResearchItemMemoFlag.getID) == 0)
                {
                    bool isHave = true;
                    foreach(int id in docResearchItemMemoFlag.invIDs)
                    {
                        if(KickStarter.runtimeInventory.GetCount(id) == 0)
                        {
                            isHave = false;
                            break;
                        }
                    }

                    if(isHave == true)
                    {
                        Debug.Log("Brain Mode Start");
                        break;
                    }
                    
                }
            }
        }


        DocResearchItems logic = null;
        try {
            logic = UtilGameObject.Find<DocResearchItems>("_SetGeometry/人物相関図/_Logic");
        } catch(Exception e) {

        }
        if(logic == null)
        {
            Debug.LogError("Logic not found");
            return ;
        }
        int count = logic.memoFlags.Count;


            foreach(DocResearchItemMemoFlag docResearchItemMemoFlag in logic.memoFlags)
            {

                Debug.Log(docResearchItemMemoFlag.getID);
                if(KickStarter.runtimeInventory.GetCount(docResearchItemMemoFlag.getID) == 0)
                {
                    bool isHave = true;
                    foreach(int id in docResearchItemMemoFlag.invIDs)
                    {
                        if(KickStarter.runtimeInventory.GetCount(id) == 0)
                        {
                            isHave = false;
                            break;
                        }
                    }

                    if(isHave == true)
                    {
                        Debug.Log("Brain Mode Start");
                        return ;
                    }
                    
                }
            }
    }



    /// <summary>
    /// 人物
    /// </summary>
    /// <returns></returns>
    public async void CheckMemoFlagGet()
    {
        Debug.Log("CheckmemoFlagGet");
        DocResearchItems _logic = UtilGameObject.Find<DocResearchItems>("_SetGeometry/人物相関図/_Logic");
        if(_logic == null)
        {
            Debug.LogError("Logic not found");
            return ;
        }
        // 相関図検索済みフラグ
        if(KickStarter.runtimeInventory.GetCount(_logic.memoClearID) > 0)
        {
            return ;
        }

        bool isAll = true;
        if(_logic.memoFlags.Count <= 0) {
            isAll = false;
        }
        // 検索フラグを調べる
        foreach(DocResearchItemMemoFlag _docResearchItemMemoFlag in _logic.memoFlags) {
            Debug.Log(_docResearchItemMemoFlag.getID);
            if(KickStarter.runtimeInventory.GetCount(_docResearchItemMemoFlag.getID) == 0)
            {
                Debug.Log("count = 0");
                isAll = false;
                break;
            }
        }
        
        if(isAll) 
        {
            await UniTask.Delay(TimeSpan.FromMilliseconds(3000));

            Debug.Log("HumanCheck ok count auu");
            ActionList actionList = _logic.GetComponent<ActionList>();
            if(actionList == null)
            {
                actionList = _logic.gameObject.AddComponent<ActionList>();
                
            }
            if(_logic.memoClearID == -1)
            {
                actionList.actions = new List<AC.Action>();
            } else {
                actionList.actions =  new List<AC.Action>();

                actionList.actions.Add(ActionInventoryCheckAdd.CreateNew_Add(_logic.memoClearID, 1));
            }

            actionList.Interact();

            
        }
    }


    /// <summary>
    /// 情報を非表示にする
    /// </summary>
    void HideInfo()
    {
        _hideSubject.OnNext(0);
        
        // selectオブジェクトを削除
        EventSystem.current.SetSelectedGameObject(null);
        
        layout_Panel.DOAnchorPosX(-520, 0.2f).SetEase(Ease.OutExpo).OnComplete(()=>{
            showInfo = false;
        });
    }
    
    /// <summary>
    /// 情報を表示にする
    /// </summary>
    void ShowInfo()
    {
        _showSubject.OnNext(0);
        layout_Panel.DOAnchorPosX(0f, 0.2f).SetEase(Ease.OutExpo).OnComplete(()=>{
            showInfo = true;
        });
    }
}
