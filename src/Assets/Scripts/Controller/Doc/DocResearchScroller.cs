/*
 * Feeds an EnhancedScroller with the research entries for the current episode and the tile number
 * held in episodeIndex. GetResearchItems collects held research items, and LoadModel turns the
 * matching ones into DocResearchModel rows, with an optional heading row first. The scroller then
 * calls back GetNumberOfCells, GetCellViewSize and GetCellView, which read models and the
 * calcurateCellSize flag, so models must be filled before any ReloadData. SetView is the usual
 * entry point: it refreshes items, builds rows, waits for layout and jumps to the last row. When
 * an item whose id is already a row is added to the inventory, the list reloads, scrolls to that
 * row and plays a pen animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using Febucci.UI;
using UnityEngine;
using UnityEngine.UI;

public class DocResearchScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller Scroller => enhancedScroller;
    [SerializeField] private EnhancedScroller enhancedScroller;
    [SerializeField] private DocResearchViewLagerPicture _docResearchViewLagerPicture;
    [SerializeField] private DocResearchCellViewTxt researchCellViewTxt;
    [SerializeField] private DocResearchCellViewImg researchCellViewImg;
    [SerializeField] private DocResearchCellViewTitle researchCellViewTitle;
    [SerializeField] private DocResearchCellViewSp researchCellViewSp;
    
    [SerializeField]
    private Button _writingButton;

    [SerializeField] private RectTransform _addpen;

    private List<DocResearchModel> models = new List<DocResearchModel>();

    private GameObject _logic;
    private GameObject _interaction;

    /// <summary>
    /// Passed to every cell's SetView during a reload: true only for the first pass inside
    /// ResizeScroller, false for the pass after it and for later reloads.
    /// </summary>
    private bool calcurateCellSize = true;

    /// <summary>
    /// Set by DocResearchView before SetView. The heading row must have property 8 equal to
    /// episodeIndex * 10 and body rows must have it equal to episodeIndex, so episodeIndex 3 takes
    /// the heading with 30 and the rows with 3.
    /// </summary>
    public int episodeIndex;
    private List<InvItem> researchItems = new List<InvItem>();

    /// <summary>
    /// The scroller only asks for counts, sizes and views once this delegate is assigned; Start
    /// assigns it again.
    /// </summary>
    public void Init()
    {
        Debug.Log("DocResearchScroller Init");
        enhancedScroller.Delegate = this;
    }

    public void ReinitScene()
    {
        Debug.Log("DocResearchScroller ReinitScene");
        GetResearchItems();
        enhancedScroller.ReloadData();
    }

    public void ReinitEpisode()
    {
        Debug.Log("DocResearchScroller ReinitEpisode");
        GetResearchItems();
        enhancedScroller.ReloadData();
    }
    /// <summary>
    /// Rebuilds the list from the runtime local items, so only items the player holds are kept.
    /// They must match the doc type looked up by name, and property 5 must equal the Episode global
    /// variable. The result is sorted by the Index property, which sets the row order in LoadModel.
    /// </summary>
    private void GetResearchItems()
    {
        researchItems.Clear();
        int researchId = SelrotecCommonFunc.GetDocType("調査");
        int episodeID = GlobalVariables.GetVariable("Episode").IntegerValue;
        Debug.Log("DocResearchScroller GetResearchItems researchId:" + researchId + " episodeID:" + episodeID + " ");
        researchItems = KickStarter.runtimeInventory.localItems
            .Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == researchId)
            .Where(x => x.GetProperty(5).IntegerValue == episodeID)
            .OrderBy(x => x.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue)
            .ToList();
    }

    void Awake()
    {
        GetResearchItems();
    }

    private void Start()
    {
        Debug.Log("DocResearchScroller Start");
        enhancedScroller.Delegate = this;
    }

    private void OnEnable()
    {
        // Subscribed on enable and removed in OnDisable, so additions are only handled while this
        // object is active.
        EventManager.OnInventoryAdd += OnInventoryAdd;
    }

    private void OnDisable()
    {
        EventManager.OnInventoryAdd -= OnInventoryAdd;
    }
    
    /// <summary>
    /// Finds the position of the row whose invID equals the added item's id; modelIdx counts the
    /// rows before the match. Rows are only rebuilt by LoadModel, so an item without a row yet
    /// makes the method return with no reload or animation.
    /// </summary>
    async void OnInventoryAdd(InvItem invItem, int amount)
    {
        bool getNewFlag = false;
        int modelIdx = 0;
        foreach (var model in models)
        {
            if (model.invID == invItem.id)
            {
                getNewFlag = true;
                break;
            }

            modelIdx++;
        }
        
        if (!getNewFlag)
        {
            return;
        }
        
        enhancedScroller.ReloadData();
        // Waits one frame so the reloaded cells are laid out before the jump measures positions.
        await UniTask.DelayFrame(1, PlayerLoopTiming.Update);
        // The pen animation runs as the jump's completion callback, so it does not play when the
        // row is a "ti" row, because JumpToDataIndex returns early there.
        JumpToDataIndex(modelIdx, AddPenAnimation);
        _interaction = null;
    }
    /// <summary>
    /// Slides the pen from x 60 to x 890 in 0.6 seconds, then plays the write sound, hides the pen
    /// and puts it back at (60, 270), so each call starts from the same place.
    /// </summary>
    private void AddPenAnimation()
    {
        _addpen.gameObject.SetActive(true);
        _addpen.DOAnchorPos(new Vector2(890, 270), 0.6f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            ACSoundSupporter.s_Instance.InteractActionList("DocResearchWrite");
            _addpen.gameObject.SetActive(false);
            _addpen.anchoredPosition = new Vector2(60, 270);
        });
    }
    
    public async UniTask SetView()
    {
        GetResearchItems();
        
        LoadModel();

        await WaitForScrollViewRepaint();
        // Jumps to the last row at once; JumpToDataIndexImmediate does nothing if that row is a
        // "ti" row.
        if (models.Count() > 0) JumpToDataIndexImmediate(models.Count() - 1);
    }

    private async UniTask WaitForScrollViewRepaint()
    {
        //遅延なしだと期待した描画が始まる前に値を取得してしまう
        await UniTask.Yield(PlayerLoopTiming.Update);

        Canvas.ForceUpdateCanvases();
        await UniTask.Yield(PlayerLoopTiming.Update);
    }

    /// <summary>
    /// Builds rows in order: the optional heading first with order 0, then the body items in the
    /// Index order from GetResearchItems.
    /// </summary>
    private void LoadModel()
    {
        models.Clear();
        
        int researchId = SelrotecCommonFunc.GetDocType("調査");
        int episodeID = GlobalVariables.GetVariable("Episode").IntegerValue;

        // The heading is looked up in the inventory manager's full item list rather than in the
        // held items, so it appears whether or not the player holds it.
        InvItem researchTop = KickStarter.inventoryManager.items
            .Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == researchId)
            .Where(x => x.GetProperty(5).IntegerValue == episodeID)
            .Where(x => x.GetProperty(8).IntegerValue == episodeIndex * 10)
            .FirstOrDefault();
	
        if(researchTop != null)
        {
            GVar checkProperty = researchTop.GetProperty(19);
            // The tag comes from the untranslated text before the first ':', so a text starting
            // "ti:" gives tag "ti"; the body shown is the translated text.
            var type = checkProperty.TextValue;
            var body = KickStarter.runtimeLanguages.GetTranslation(checkProperty.TextValue, 
                checkProperty.textValLineID, Options.GetLanguage());
            body = SelrotecCommonFunc.CustomTagReplace(body);

            var model = new DocResearchModel()
            {
                title = researchTop.altLabel,
                body = body,
                cellSize = 124f,
                order = 0,
                isView = true,
                invID = researchTop.id,
                tag = type.Split(":")[0]
            };
            models.Add(model);
        }
		
		
        // Only the held items whose property 8 equals episodeIndex become body rows; for
        // episodeIndex 3, items with 3 are kept and those with 30 are not.
        foreach (var item in researchItems.Where(x => x.GetProperty(8).IntegerValue == episodeIndex).ToList())
        {
            GVar checkProperty = item.GetProperty(19);
            var body = KickStarter.runtimeLanguages.GetTranslation(checkProperty.TextValue, 
                checkProperty.textValLineID, Options.GetLanguage());
            
            body = SelrotecCommonFunc.CustomTagReplace(body);
            
            int cellSize = 0;
            // The tag and height come from the translated body before the first ':'. "img" gives
            // 236, "sp" gives 124 and "txt" gives 210; any other prefix leaves the height at 0.
            var type = body.Split(":")[0];

            if (type == "img")
            {
                cellSize = 236;
            }
            if (type == "sp")
            {
                cellSize = 124;
            }
            if (type == "txt")
            {
                cellSize = 210;
            }

            var model = new DocResearchModel()
            {
                title = item.altLabel,
                body = body,
                cellSize = cellSize,
                order = item.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue,
                isView = true,
                invID = item.id,
                tag = type
            };
            
            // Stores the read state before this view as the row's New flag, then marks the item
            // read, so the icon shows only the first time the rows are built after the item
            // arrives.
            InvInstance instance = KickStarter.runtimeInventory.GetInstance(model.invID);
            if (instance != null)
            {
                model.alreadyRead = instance.AlreadyRead;
                instance.AlreadyRead = true;
            }
            
            models.Add(model);
        }

        // Reloads the scroller twice to set sizes, and only then flags every row as having its
        // size calculated.
        ResizeScroller();
        
        foreach (var model in models)
        {
            model.cellSizeCalcurated = true;
        }
    }

    /// <summary>
    /// Makes the scroller's height float.MaxValue for the first reload so the viewport covers every
    /// row, letting each view get SetView with calcurateCellSize true. It then restores the
    /// original size and reloads again with the flag false.
    /// </summary>
    public void ResizeScroller()
    {
        RectTransform scrollerRt = enhancedScroller.GetComponent<RectTransform>();
        var scrollerSizeDelta = scrollerRt.sizeDelta;
        scrollerRt.sizeDelta = new Vector2(scrollerSizeDelta.x, float.MaxValue);
        
        calcurateCellSize = true;
        enhancedScroller.ReloadData();
        
        scrollerRt.sizeDelta = scrollerSizeDelta;
        
        calcurateCellSize = false;
        enhancedScroller.ReloadData();
    }
    
    /// <summary>
    /// Shows the writing button only when the research badge count is above zero and returns the
    /// same flag.
    /// </summary>
    private bool SetWritingButton()
    {
        bool writing;
        if (SelrotecCommonFunc.GetResearchBadgeCount() > 0)
        {
            _writingButton.gameObject.SetActive(true);
            writing = true;
        }
        else
        {
            _writingButton.gameObject.SetActive(false);
            writing = false;
        }
        return writing;
    }
    
    /// <summary>
    /// Keeps the first non-null result of GetInteraction over researchItems; once _interaction is
    /// set, later items are not checked. It does nothing while _logic is null.
    /// </summary>
    private void CheckInteraction()
    {
        if (_logic == null)
        {
            return;
        }

        foreach (InvItem item in researchItems)
        {
            if (_interaction == null)
            {
                _interaction = GetInteraction(item);
            }
        }
    }

    /// <summary>
    /// Searches only when no held item has the same label, looking under _logic for a child named
    /// "Interaction: " plus altLabel. Any exception during the search gives null.
    /// </summary>
    private GameObject GetInteraction(InvItem item)
    {
        GameObject interaction = null;
        if (KickStarter.runtimeInventory.localItems.Where(x => x.label == item.label).Count() == 0)
        {
            try
            {
                GameObject interactionobj = UtilGameObject.Find<GameObject>("Interaction: " + item.altLabel, true, _logic.transform);
                if (interactionobj != null)
                {
                    interaction = interactionobj;
                }
            }
            catch (Exception)
            {
                interaction = null;
            }
        }
        return interaction;
    }

    /// <summary>
    /// "img" and "mg" share the image prefab; any unknown tag falls back to the text prefab.
    /// </summary>
    EnhancedScrollerCellView GetCellType(DocResearchModel model)
    {
        switch (model.tag)
        {
            case "txt":
                return researchCellViewTxt;
            case "img":
            case "mg":
                return researchCellViewImg;
            case "ti":
                return researchCellViewTitle;
            case "sp":
                return researchCellViewSp;
            default:
                return researchCellViewTxt;
        }
    }

    /// <summary>
    /// Gets a recycled view of the row's prefab type and fills it. The New icon shows when the row
    /// was unread before LoadModel. Each image row rebuilt here re-initialises the large picture
    /// view with its own info, so the last image row drawn sets it.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        DocResearchModel model = models[dataIndex];

        EnhancedScrollerCellView cellview = scroller.GetCellView(GetCellType(model));
        ResearchCellView view = cellview.GetComponent<ResearchCellView>();
        view.SetView(model, calcurateCellSize);
        view.SetNewIconVisible(!model.alreadyRead);

        if (model.tag == "img" || model.tag == "mg")
        {
            _docResearchViewLagerPicture.Init(cellview.GetComponent<DocResearchCellViewImg>()._Info);
        }

        return cellview;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return models[dataIndex].cellSize;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return models.Count;
    }

    /// <summary>
    /// Ignores "ti" rows and then never calls jumpComplete. Otherwise it centres the row (scroller
    /// and cell offsets 0.5) with a 0.1 second easeInQuad tween.
    /// </summary>
    public void JumpToDataIndex(int dataIndex, System.Action jumpComplete = null)
    {
        if (models[dataIndex].tag == "ti")
        {
            return;
        }
        else
        {
            enhancedScroller.JumpToDataIndex(dataIndex,
                0.5f,
                0.5f,
                true,
                EnhancedScroller.TweenType.easeInQuad,
                0.1f,
                jumpComplete);
        }
    }

    /// <summary>
    /// Same centring as JumpToDataIndex but with no tween; jumpComplete is likewise skipped for
    /// "ti" rows.
    /// </summary>
    public void JumpToDataIndexImmediate(int dataIndex, System.Action jumpComplete = null)
    {
        if (models[dataIndex].tag == "ti")
        {
            return;
        }
        else
        {
            enhancedScroller.JumpToDataIndex(dataIndex,
                0.5f,
                0.5f,
                true,
                EnhancedScroller.TweenType.immediate,
                0,
                jumpComplete);
        }
    }

    /// <summary>
    /// Returns the same list instance that LoadModel clears and refills, so callers see later
    /// rebuilds.
    /// </summary>
    public List<DocResearchModel> GetModels()
    {
        return models;
    }

    /// <summary>
    /// Returns null for "ti" rows or when the scroller has no active view at that index; otherwise
    /// it marks the view selected and returns its GameObject.
    /// </summary>
    public GameObject PostSelecting(int dataIndex)
    {
        if (models[dataIndex].tag == "ti")
        {
            return null;
        }

        EnhancedScrollerCellView targetCell =
            enhancedScroller.GetCellViewAtDataIndex(dataIndex);
        if (targetCell == null)
        {
            return null;
        }

        ResearchCellView view = targetCell.GetComponent<ResearchCellView>();
        view.ViewSelected();
        return targetCell.gameObject;
    }
}
