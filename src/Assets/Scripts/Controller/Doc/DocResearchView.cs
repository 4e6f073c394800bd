/*
 * Drives a board of photo tiles, the DocResearchPhoto children of photos, from the research items
 * for the current episode. SetPhoto sets each tile's visibility, New icon, label text and
 * thumbnail. When isInit is true it also wires the click that opens the detail panel and fills the
 * scroller for that tile's number. Init and ReinitEpisode_6 pass true, while ReinitEpisode and
 * ReinitScene pass false and only refresh. ReloadPhoto redoes just the thumbnail and New state of
 * tiles marked imageChanged, and LoadPicture loads each thumbnail sprite by address without
 * blocking.
 */
using AC;
using Cysharp.Threading.Tasks;
using System;
using System.Linq;
using System.Threading;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DocResearchView : MonoBehaviour
{
    /// <summary>
    /// Assigned from outside; the click handler uses it to open the detail panel and reach its
    /// scroller.
    /// </summary>
    public DocResearch DocResearch { get; set; }
    public DocResearchDetail DocResearchDetail { get; set; }
    [SerializeField] private Transform photos;
    /// <summary>
    /// Shown on a tile whose held items contain no "img" entry.
    /// </summary>
    [SerializeField] private Sprite _DefaultImage;
    
    public void Init()
    {
        SetPhoto(true);
    }
    
    public void ReinitEpisode()
    {
        SetPhoto(false);
    }

    public void ReinitEpisode_6()
    {
        SetPhoto(true);
    }

    public void ReinitScene()
    {
        SetPhoto(false);
    }

    /// <summary>
    /// isInit only decides whether click subscriptions are added; visibility, icons, labels and
    /// thumbnails are refreshed on every call.
    /// </summary>
    private void SetPhoto(bool isInit)
    {
        int researchId = SelrotecCommonFunc.GetDocType("調査");
        int episodeID = GlobalVariables.GetVariable("Episode").IntegerValue;

        foreach (Transform trans in photos)
        {
            DocResearchPhoto photo = trans.GetComponent<DocResearchPhoto>();
            if (photo == null)
            {
                continue;
            }
            CanvasGroup gr = new CanvasGroup();
            // A tile without a CanvasGroup skips the visibility and New-icon step but still gets
            // its click wiring and label.
            if (photo.TryGetComponent<CanvasGroup>(out gr))
            {
                
                // Held items whose property 8 equals the tile number, the same rows the scroller
                // lists for that episodeIndex; tile 3 matches items with 3.
                var researchPhotos = KickStarter.runtimeInventory.localItems
                    .Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == researchId)
                    .Where(x => x.GetProperty(5).IntegerValue == episodeID)
                    .Where(x => x.GetProperty(8).IntegerValue == photo.no);
                int cnt = researchPhotos.Count();
                if (cnt > 0)
                {
                    // Alpha also gates the click, which needs alpha of at least 1, so hidden tiles
                    // cannot open the detail panel.
                    gr.alpha = 1;

                    if (photo.no == 8)
                    {
                        photo.gameObject.GetComponentInChildren<Button>().enabled = true;
                    }
                    Debug.Log(string.Format("SetPhoto {0}, Count={1}", photo.no, cnt));

                    // The tile counts as new when any held item's instance is still unread;
                    // LoadModel marks those items read when the tile is opened.
                    var isNew = false;
                    foreach (var invItem in researchPhotos)
                    {
                        InvInstance instance = KickStarter.runtimeInventory.GetInstance(invItem.id);
                        if (instance != null)
                        {
                            if (!instance.AlreadyRead)
                            {
                                isNew = true;
                                break;
                            }
                        }
                    }
                    
                    photo.alreadyRead = !isNew;
                    photo.SetNewIconVisible(!photo.alreadyRead);
                }
                else
                {
                    gr.alpha = 0;

                    // Tile 8 stays visible even with no items, but with its button disabled and no
                    // New icon.
                    if (photo.no == 8)
                    {
                        gr.alpha = 1;
                        photo.gameObject.GetComponentInChildren<Button>().enabled = false;
                        photo.alreadyRead = true;
                        photo.SetNewIconVisible(!photo.alreadyRead);
                    }
                }
            }

            var button = trans.GetComponentInChildren<Button>();
            if (button == null)
            {
                continue;
            }
            
            if (isInit)
            {
                // A click passes only while no open or close sequence is playing and the tile is
                // fully visible. ThrottleFirst then drops further clicks for 500 ms, and AddTo
                // ties the subscription to the button's GameObject.
                button
                    .OnClickAsObservable()
                    .Where(_ => !DocResearchDetail.OpenCloseSequencePlaying)
                    .Where(x => photo.GetComponent<CanvasGroup>().alpha >= 1)
                    .ThrottleFirst(TimeSpan.FromMilliseconds(500))
                    .Select(x => photo)
                    .Subscribe(async _ =>
                    { 
                        ACSoundSupporter.s_Instance.InteractActionList("DocTabOpen");
                        // Must be set before SetView, because LoadModel filters its rows by
                        // episodeIndex.
                        DocResearch.scroller.episodeIndex = photo.no;
                        DocResearch.ShowDetail();
                        await DocResearch.scroller.SetView();
                        // Runs after SetView has marked the items read, so the tile's icon is
                        // cleared to match.
                        photo.alreadyRead = true;
                        photo.SetNewIconVisible(!photo.alreadyRead);
                    })
                    .AddTo(button);
            }

            if (photo.textFromList)
            {
                // Indexes the list by episode minus one, so Episode 2 reads textNoList[1], then
                // takes that catalogue item's "line3" text.
                int listItemID = photo.textNoList[episodeID - 1];
                InvItem listItem  = (from item in KickStarter.inventoryManager.items
                    where item.id == listItemID
                    select item).FirstOrDefault();
                if (listItem != null) {
                    GVar checkProperty = listItem.GetProperty("line3");
                    var photoText = KickStarter.runtimeLanguages.GetTranslation(checkProperty.TextValue, 
                        checkProperty.textValLineID, Options.GetLanguage());
                    // Arabic text goes to the separate labelTextAR object, other languages to
                    // labelText, and the unused one is hidden.
                    if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
                    {
                        photo.labelText.gameObject.SetActive(false);
                        photo.labelTextAR.gameObject.SetActive(true);
                        photo.labelTextAR.text = photoText;
                    }
                    else
                    {
                        photo.labelText.gameObject.SetActive(true);
                        photo.labelTextAR.gameObject.SetActive(false);
                        photo.labelText.UnditedText = photoText;
                    }
                }
            } 
            else if (!photo.textNoChange)
            {
                // Uses the same heading lookup as LoadModel, with property 8 equal to tile number
                // * 10, and reads its "line4" text.
                InvItem invItem = KickStarter.inventoryManager.items
                    .Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == researchId)
                    .Where(x => x.GetProperty(5).IntegerValue == episodeID)
                    .Where(x => x.GetProperty(8).IntegerValue == photo.no * 10)
                    .FirstOrDefault();
                if (invItem != null) {
                    GVar checkProperty = invItem.GetProperty("line4");
                    var photoText = KickStarter.runtimeLanguages.GetTranslation(checkProperty.TextValue,
                        checkProperty.textValLineID, Options.GetLanguage());
                    if (photoText.Contains(":"))
                    {
                        // Keeps only the part between the first and second ':', so "a:b:c" becomes
                        // "b".
                        photoText = photoText.Split(':')[1];
                    }
                    
                    if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
                    {
                        photo.labelText.gameObject.SetActive(false);
                        photo.labelTextAR.gameObject.SetActive(true);
                        photo.labelTextAR.text = photoText;
                    }
                    else
                    {
                        photo.labelText.gameObject.SetActive(true);
                        photo.labelTextAR.gameObject.SetActive(false);
                        photo.labelText.UnditedText = photoText;
                    }

                    // The thumbnail is the first "img" entry among held items in Index order, with
                    // the sprite address taken after the first ':'.
                    if (invItem != null && photo.imageChanged)
                    {
                        var invItems = KickStarter.runtimeInventory.localItems
                            .Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == researchId)
                            .Where(x => x.GetProperty(5).IntegerValue == episodeID)
                            .Where(x => x.GetProperty(8).IntegerValue == photo.no)
                            .OrderBy(x => x.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue)
                            .ToList();

                        foreach (var item in invItems)
                        {
                            GVar checkText = item.GetProperty(19);
                            var itemText = KickStarter.runtimeLanguages.GetTranslation(checkText.TextValue,
                                checkText.textValLineID, Options.GetLanguage());
                            var val = itemText.Split(":");
                            if (val[0] == "img")
                            {
                                var address = val[1];

                                var img = photo.GetComponentInChildren<LoadImageDelay>();
                                // Not awaited; the token is cancelled when this view is destroyed.
                                LoadPicture(img.getImage(), address, this.GetCancellationTokenOnDestroy()).Forget();

                                break;
                            }
                            else
                            {
                                // そのページに他の画像が1ページにひとつもない場合
                                if (item == invItems[invItems.Count - 1])
                                {
                                    photo.GetComponentInChildren<LoadImageDelay>().GetComponent<Image>().sprite = _DefaultImage;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the image with alpha 0 while loading. If the token is cancelled by the time the sprite
    /// arrives, the image stays hidden and the sprite is not assigned.
    /// </summary>
    private async UniTask LoadPicture(Image pictureImage, string key, CancellationToken token)
    {
        pictureImage.color = new Color(1, 1, 1, 0);
        Sprite img = await AddressableImageManager.s_Instance.LoadImage(key);
        if (token.IsCancellationRequested)
        {
            return;
        }
        pictureImage.sprite = img;
        pictureImage.color = new Color(1, 1, 1, 1);
    }
    
    /// <summary>
    /// Unlike SetPhoto, this searches inactive children too, forces alpha 1 once an image or the
    /// default is assigned, and touches only imageChanged tiles. A tile with no held items keeps
    /// its alpha and sprite and has its New icon hidden, since isNew stays false.
    /// </summary>
    public void ReloadPhoto()
    {
        int researchId = SelrotecCommonFunc.GetDocType("調査");
        int episodeID = GlobalVariables.GetVariable("Episode").IntegerValue;

        foreach (Transform trans in photos)
        {
            DocResearchPhoto photo = trans.GetComponent<DocResearchPhoto>();
            if (photo == null) { continue; }
            if (photo.imageChanged)
            {
                var invItems = KickStarter.runtimeInventory.localItems
                    .Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == researchId)
                    .Where(x => x.GetProperty(5).IntegerValue == episodeID)
                    .Where(x => x.GetProperty(8).IntegerValue == photo.no)
                    .OrderBy(x => x.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue)
                    .ToList();

                foreach (var item in invItems)
                {
                    GVar checkText = item.GetProperty(19);
                    var itemText = KickStarter.runtimeLanguages.GetTranslation(checkText.TextValue,
                        checkText.textValLineID, Options.GetLanguage());
                    var val = itemText.Split(":");
                    if (val[0] == "img")
                    {
                        var address = val[1];

                        var img = photo.GetComponentInChildren<LoadImageDelay>(true);
                        LoadPicture(img.getImage(), address, this.GetCancellationTokenOnDestroy()).Forget();
                       
                        var gr = new CanvasGroup();
                        if (photo.TryGetComponent<CanvasGroup>(out gr))
                        {
                            gr.alpha = 1;
                        }
                        break;
                    }
                    else {
                        if (item == invItems[invItems.Count - 1])
                        {
                            photo.GetComponentInChildren<LoadImageDelay>(true).GetComponent<Image>().sprite = _DefaultImage;
                            var gr = new CanvasGroup();
                            if (photo.TryGetComponent<CanvasGroup>(out gr))
                            {
                                gr.alpha = 1;
                            }
                        }
                    }
                }

                var isNew = false;
                // Same New rule as SetPhoto, applied to the list the thumbnail loop just used.
                foreach (var invItem in invItems)
                {
                    InvInstance instance = KickStarter.runtimeInventory.GetInstance(invItem.id);
                    if (instance != null)
                    {
                        if (!instance.AlreadyRead)
                        {
                            isNew = true;
                            break;
                        }
                    }
                }
                
                photo.alreadyRead = !isNew;
                photo.SetNewIconVisible(!photo.alreadyRead);
            }
        }
    }
}
