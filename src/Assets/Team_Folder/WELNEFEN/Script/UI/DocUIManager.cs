/*
 * Drives the "Doc" menu, whose three tabs (1 documents, 2 people, 3 SELROTEC) are tracked in
 * now_idx. When the Adventure Creator menu turns on, the documents tab opens, and when it turns
 * off, every tab panel is hidden. Every tab switch goes through viewDoc: it fades in the
 * panelParapara cover, swaps panels, reloads that tab's content from the runtime inventory while
 * covered, then fades the cover out. Item properties choose the content: property 2 is a category
 * filter and property 26 marks readable documents. Tweens, delays and click throttles use unscaled
 * time, so the menu still works with time scale zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UniRx;
using AC;
using Cysharp.Threading.Tasks;

public class DocUIManager : MonoBehaviour
{
    public Button btnDoc;
    public Button btnPeople;
    public Button btnSelrotec;
    public Button btnPageBack;
    public Button btnPageNext;
    public Button btnDetailClose;

    public CanvasGroup panelDoc;
    public CanvasGroup panelPeople;
    public CanvasGroup panelSELROTEC;
    public CanvasGroup panelParapara;
    public CanvasGroup panelDocDetail;

    public Sprite button_on;
    public Sprite button_off;

    /// <summary>
    /// Guards OnEnable so the event handlers and button subscriptions are registered once, however
    /// often the object is re-enabled.
    /// </summary>
    bool isInit = false;
    /// <summary>
    /// Tab now shown: 1 documents, 2 people, 3 SELROTEC, 0 none. viewDoc hides the panel for this
    /// value after showing the new one.
    /// </summary>
    int now_idx;

    public List<TextMeshProUGUI> people_memo_container = new List<TextMeshProUGUI>();
    public GameObject people_list_container;

    public RubyTextMeshProUGUI people_name;
    public RubyTextMeshProUGUI people_age;
    public RubyTextMeshProUGUI people_job;

    public List<GameObject> prefab_memos = new List<GameObject>();
    public List<GameObject> doc_pages = new List<GameObject>();
    /// <summary>
    /// Lines per doc_pages entry; one page of documents holds twice this many, spread over two
    /// entries.
    /// </summary>
    public int doc_page_line_max = 4;
    /// <summary>
    /// Which doc_pages entry, and which line within it, pageLineAdd fills next; loadDoc resets
    /// both.
    /// </summary>
    int doc_page_idx = 0;
    int doc_page_line_idx = 0;

    public RubyTextMeshProUGUI doc_detail_title;
    public RubyTextMeshProUGUI doc_detail_detail;
    /// <summary>
    /// Documents for the documents tab, rebuilt each time that tab opens; loadDoc pages through it
    /// and the next button checks its count.
    /// </summary>
    List<InvItem> readItems = new List<InvItem>();

    public GameObject prefab_photo_base;
    public RawImage people_bustup;
    public Texture prefab_alpha;
    public int doc_now_page_idx = 0;
    /// <summary>
    /// Next slot in people_memo_container that addPeopleLine writes; reset for each person shown.
    /// </summary>
    int people_line_idx = 0;

    public ActionListAsset docOpen;
    void OnMenuTurnOn(Menu _menu, bool isInstant)
    {
        // Fires for every Adventure Creator menu, so only the one titled "Doc" is handled.
        if (_menu.title.CompareTo("Doc") != 0)
        {
            return;
        }
        Debug.Log("OnMenuTurnOn " + _menu.title);
        viewDoc(1,0);
        // While global variable 21 is false, the docOpen action list runs on every opening.
        if (!GlobalVariables.GetBooleanValue(21, true))
        {
            docOpen.Interact();
        }
    }

    void OnMenuTurnOff(Menu _menu, bool isInstant)
    {
        if (_menu.title.CompareTo("Doc") != 0)
        {
            return;
        }

        Debug.Log("OnMenuTurnOff " + _menu.title);
        // The reset matters: if the menu closed on tab 1, the next opening's viewDoc(1) would show
        // the documents panel and then hide it again in closeView(1).
        now_idx = 0;
        if (panelDoc != null)
        {
            panelDoc.alpha = 0;
            panelDoc.interactable = false;
            panelDoc.blocksRaycasts = false;
        }

        if (panelPeople != null)
        {
            panelPeople.alpha = 0;
            panelPeople.interactable = false;
            panelPeople.blocksRaycasts = false;
        }
        if (panelSELROTEC != null)
        {
            panelSELROTEC.alpha = 0;
            panelSELROTEC.interactable = false;
            panelSELROTEC.blocksRaycasts = false;
        }
    }

    void btnSet()
    {
        btnDoc.image.sprite = button_off;
        btnPeople.image.sprite = button_off;
        btnSelrotec.image.sprite = button_off;
    }
    /// <summary>
    /// Hides the panel for the given tab number; 0 and any other value do nothing, as on the first
    /// switch after the menu opens.
    /// </summary>
    void closeView(int idx)
    {
        switch (idx)
        {
            case 1:
                panelDoc.alpha = 0;
                panelDoc.interactable = false;
                panelDoc.blocksRaycasts = false;
                break;
            case 2:
                panelPeople.alpha = 0;
                panelPeople.interactable = false;
                panelPeople.blocksRaycasts = false;
                break;
            case 3:
                panelSELROTEC.alpha = 0;
                panelSELROTEC.interactable = false;
                panelSELROTEC.blocksRaycasts = false;
                break;
            default: break;
        }
    }

    /// <summary>
    /// Docタブ
    /// </summary>
    public void loadDoc(int page)
    {
        foreach (GameObject gameObject in doc_pages)
        {
            foreach (Transform n in gameObject.transform)
            {
                Destroy(n.gameObject);
            }
        }
        doc_page_idx = 0;
        doc_page_line_idx = 0;
        // Takes one page of doc_page_line_max*2 items; the next button uses the same page size to
        // decide whether another page exists.
        var te = IEnumerableExtensions.Paging<InvItem>(readItems, page, doc_page_line_max*2);
        Debug.Log(te.Count<InvItem>());
        foreach (InvItem item in te)
        {
            pageLineAdd(item);
        }
    }
    public void pageLineAdd(InvItem item)
    {
        // The item id chooses the memo prefab, so a document keeps the same look; with three
        // prefabs, id 7 uses prefab 1.
        int memo_idx = item.id % prefab_memos.Count;
        // doc_pages needs enough entries for a full page: with doc_page_line_max 4, eight items
        // fill entries 0 and 1.
        GameObject memo_line = Instantiate(prefab_memos[memo_idx], doc_pages[doc_page_idx].transform);
        memo_line.GetComponentInChildren<TextMeshProUGUI>().text = item.label;
        // Clicks are limited to one per second; AddTo disposes the subscription when loadDoc
        // destroys this line.
        memo_line.GetComponentInChildren<Button>().OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1000), Scheduler.MainThreadIgnoreTimeScale).Select(x => item).Subscribe(idx =>
        {
            doc_detail_title.text = item.label;
            doc_detail_detail.text = item.GetProperty(0).TextValue;
            //パネルフェードイン
            panelDocDetail.DOFade(1, 0.3f).SetUpdate(true).OnComplete(() =>
                {
                    panelDocDetail.interactable = true;
                    panelDocDetail.blocksRaycasts = true;
                });
        }).AddTo(memo_line);
        doc_page_line_idx++;
        if (doc_page_line_idx >= doc_page_line_max)
        {
            doc_page_idx++;
            doc_page_line_idx = 0;
        }
        
    }

    /// <summary>
    /// Peopleタブ
    /// </summary>
    public void showPeopleSet(InvItem item)
    {
        people_line_idx = 0;
        //フリーのほうを消す
        foreach (TextMeshProUGUI c in people_memo_container)
        {
            // Clears every memo line first, since this person may have fewer lines than the one
            // shown before.
            c.text = "";
        }
        people_name.UnditedText = item.altLabel;
        people_age.UnditedText = item.GetProperty(0).TextValue;
        people_job.UnditedText = item.GetProperty(1).TextValue;
        //立ち絵描画
        people_bustup.texture = item.activeTex;
        // Properties 16 to 20 of the person hold up to five memo lines; empty ones are skipped so
        // the lines stay packed from the top.
        for (int i = 16; i <= 20; i++)
        {
            if (item.GetProperty(i).TextValue.Length>0)
            {
                addPeopleLine(item.GetProperty(i).TextValue);
            }
        }
        Debug.Log(item.label);
        // Also adds property 17 from each held item below category 900 whose property 16 equals
        // this person's label, so collected items extend the person's memo.
        var te = KickStarter.runtimeInventory.localItems
            .Where(x => x.GetProperty(2).IntegerValue < 900 && x.GetProperty(16).TextValue.CompareTo(item.label) == 0 ).ToList();
        foreach (InvItem c in te)
        {
            if (c.GetProperty(17).TextValue.Length>0)
            {
                addPeopleLine(c.GetProperty(17).TextValue);
            }
        }
    }

    private void addPeopleLine(string addText)
    {
        ((RubyTextMeshProUGUI)people_memo_container[people_line_idx]).UnditedText = addText;
        people_line_idx++;
    }

    public void loadPeople(List<InvItem> items)
    {
        //写真内容の削除
        foreach (Transform n in people_list_container.transform)
        {
            // Removes the photos of the previous load, blank placeholders included.
            Destroy(n.gameObject);
        }

        people_line_idx = 0;
        int photo_count = 0;
        foreach (InvItem item in items)
        {
            GameObject photo_block = Instantiate(prefab_photo_base, people_list_container.transform);
            photo_block.GetComponentInChildren<RawImage>().texture = item.tex;
            // A click shows that person, at most once per 500 ms.
            photo_block.GetComponentInChildren<Button>().OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.MainThreadIgnoreTimeScale).Select(x => item).Subscribe(d =>
             {
                 showPeopleSet(d);
             });

            // The first held person is shown at once so the details are filled on opening; an
            // empty list leaves the earlier details in place.
            if (photo_count==0)
            {
                showPeopleSet(item);
            }
            photo_count++;
        }

        //個人の追加
        var temp = AC.KickStarter.inventoryManager.items.Where(x => x.GetProperty(2).IntegerValue == 998).ToList();
        if (photo_count<temp.Count)
        {
            for (int i = photo_count; i < temp.Count; i++)
            {
                GameObject photo_block = Instantiate(prefab_photo_base, people_list_container.transform);
            }
        }
    }

    public void viewDoc(int idx,int old_idx=0)
    {
        // Without the cover panel the call does nothing and the tab stays as it was.
        if (panelParapara == null)return;
        panelParapara.interactable = true;
        panelParapara.blocksRaycasts = true;
        //パネルフェードイン
        panelParapara.DOFade(1, 0.3f).SetUpdate(true).OnComplete(async () =>
        {
            switch (idx)
            {
                case 1:
                    panelDoc.alpha = 1;
                    panelDoc.interactable = true;
                    panelDoc.blocksRaycasts = true;
                    // Runs after the new panel is shown; if now_idx equalled idx this would hide
                    // that panel again, which is why the buttons ignore a click on the current
                    // tab.
                    closeView(now_idx);
                    btnSet();
                    btnDoc.image.sprite = button_on;
                    doc_now_page_idx = 0;
                    // Documents are held items below category 900 with boolean property 26 set;
                    // the tab always opens on the first page.
                    readItems = KickStarter.runtimeInventory.localItems
                        .Where(x => x.GetProperty(2).IntegerValue < 900 && x.GetProperty(26).BooleanValue).ToList();
                    loadDoc(doc_now_page_idx);
                    break;
                case 2:
                    panelPeople.alpha = 1;
                    panelPeople.interactable = true;
                    panelPeople.blocksRaycasts = true;
                    closeView(now_idx);
                    btnSet();
                    btnPeople.image.sprite = button_on;
                    loadPeople(KickStarter.runtimeInventory.localItems
                        .Where(x => x.GetProperty(2).IntegerValue == 998).ToList());
                    break;
                case 3:
                    panelSELROTEC.alpha = 1;
                    panelSELROTEC.interactable = true;
                    panelSELROTEC.blocksRaycasts = true;
                    closeView(now_idx);
                    btnSet();
                    btnSelrotec.image.sprite = button_on;
                    break;
                default: break;
            }
            // Updated only after the old panel is closed, because closeView above needs the
            // previous value.
            now_idx = idx;
            // Holds the cover for 100 ms of unscaled time before fading it out.
            await UniTask.Delay(TimeSpan.FromMilliseconds(100), true);
            panelParapara.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                panelParapara.interactable = false;
                panelParapara.blocksRaycasts = false;
                Debug.Log("oncomplete");
            });
        });
    }
    void OnEnable()
    {
        if (isInit) return;
        isInit = true;
        people_age.text = "";
        people_bustup.texture = prefab_alpha;
        people_name.text = "";
        people_job.text = "";

        // Registered once thanks to isInit and removed again in OnDestroy.
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
        // Each tab button maps to its tab number; a click on the current tab, or within a second
        // of the last one, is ignored.
        btnDoc.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1000), Scheduler.MainThreadIgnoreTimeScale).Select(x => 1).Subscribe(x =>
        {
            if (now_idx == x) return;
            viewDoc(x,now_idx);
        });
        btnPeople.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1000), Scheduler.MainThreadIgnoreTimeScale).Select(x => 2).Subscribe(x =>
        {
            if (now_idx == x) return;
            viewDoc(x, now_idx);
        });
        btnSelrotec.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1000), Scheduler.MainThreadIgnoreTimeScale).Select(x => 3).Subscribe(x =>
        {
            if (now_idx == x) return;
            viewDoc(x, now_idx);
        });
        btnPageBack.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(100), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
        {
            // The page index changes before the fade, but loadDoc rebuilds the page only once the
            // cover is opaque.
            if (doc_now_page_idx > 0)
            {
                doc_now_page_idx--;
                panelParapara.interactable = true;
                panelParapara.blocksRaycasts = true;
                panelParapara.DOFade(1, 0.3f).SetUpdate(true).OnComplete(async () =>
                {
                    loadDoc(doc_now_page_idx);
                    panelParapara.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
                    {
                        panelParapara.interactable = false;
                        panelParapara.blocksRaycasts = false;
                    });
                });
            }
        });
        btnPageNext.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(100), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
        {
            // Another page exists only if items remain beyond this one: with doc_page_line_max 4
            // and 9 documents, page 0 checks 8 < 9 and moves on, page 1 checks 16 < 9 and stops.
            if ((doc_now_page_idx + 1) * doc_page_line_max*2 < readItems.Count)
            {
                doc_now_page_idx++;
                panelParapara.interactable = true;
                panelParapara.blocksRaycasts = true;
                panelParapara.DOFade(1, 0.3f).SetUpdate(true).OnComplete(async () =>
                {
                    loadDoc(doc_now_page_idx);
                    panelParapara.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
                    {
                        panelParapara.interactable = false;
                        panelParapara.blocksRaycasts = false;
                    });
                });
            }
        });

        btnDetailClose.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1000), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
        {
            // Fades out only when the detail panel is visible, so closing an already hidden panel
            // starts no tween.
            if (panelDocDetail.alpha > 0)
            {
                panelDocDetail.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
                {
                    panelDocDetail.interactable = false;
                    panelDocDetail.blocksRaycasts = false;
                });
            }
        });

        Debug.Log("DocUIManager onEnable");
        if (panelDoc != null)
        {
            //画面切り替えのために
            panelDoc.alpha = 0;
            panelDoc.interactable = false;
            panelDoc.blocksRaycasts = false;
        }
        if (panelPeople != null)
        {
            //画面切り替えのために
            panelPeople.alpha = 0;
            panelPeople.interactable = false;
            panelPeople.blocksRaycasts = false;
        }
        if (panelSELROTEC != null)
        {
            //画面切り替えのために
            panelSELROTEC.alpha = 0;
            panelSELROTEC.interactable = false;
            panelSELROTEC.blocksRaycasts = false;
        }
        if (panelDocDetail != null)
        {
            //画面切り替えのために
            panelDocDetail.alpha = 0;
            panelDocDetail.interactable = false;
            panelDocDetail.blocksRaycasts = false;
        }
        if (panelParapara != null)
        {
            panelParapara.alpha = 0;
        }
    }
    void OnDestroy()
    {
        Debug.Log("DocUIManager OnDestroy");
        // The handlers are removed here because the events are static and would otherwise keep
        // calling into this destroyed object.
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
    }

}
