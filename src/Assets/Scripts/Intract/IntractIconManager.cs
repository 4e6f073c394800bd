/*
 * Shows and hides interaction markers for hotspots and a fading walk-target marker. It is driven
 * by Adventure Creator events and, for non-mouse input, by a per-frame check of the player's
 * nearest detected hotspot. One instance is created at load by the runtime-initialize hook; Start
 * subscribes the event handlers and OnDestroy removes them. At most one hotspot marker is tracked
 * in bufferObject and one walk marker in bufferObjectWalk, because InteractionShow hides or
 * destroys the previous ones before showing a new one. After each scene change it also looks up
 * the scene's sense geometry and resets a greyscale blend on a shared character material.
 */
using System;
using AC;
using DG.Tweening;
using DG.Tweening.Core;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class IntractIconManager : PersistentSingleton<IntractIconManager>
{
    /// <summary>
    /// The hotspot marker currently shown: either the hotspot's grandparent that carries an
    /// ObjectManager (whose staging object is toggled) or the hotspot's first child; null when
    /// nothing is shown.
    /// </summary>
    private GameObject bufferObject;
    /// <summary>
    /// Instance of the "frag" prefab marking a walk destination; it is destroyed when any new
    /// marker is shown or when a character ends a path.
    /// </summary>
    private GameObject bufferObjectWalk;
    private GameObject prefab_frag;

    private Menu speechbuf;


    /// <summary>
    /// Set false in Start; PointClickHorizontal2D ignores clicks while this is true.
    /// </summary>
    public bool isNowProc;

    // Start is called before the first frame update

    [RuntimeInitializeOnLoadMethod]
    private static void OnAfterSceneLoadRuntimeMethod()
    {
        // The attribute makes this run once when the game loads, so no scene has to contain the
        // manager.
        var go = new GameObject();
        go.AddComponent<IntractIconManager>();
        go.name         = nameof(IntractIconManager);
    }
    
    void Start()
    {
    // Loaded once; InteractionShow instantiates a copy of it for each walk marker.
    prefab_frag = (GameObject)Resources.Load("frag");




        isNowProc = false;
        // Each handler added here has a matching removal in OnDestroy, so the static events never
        // keep calling into a destroyed manager.
        EventManager.OnHotspotInteract          += OnHotspotInteract;
        EventManager.OnHotspotReach             += OnHotspotReach;
        EventManager.OnCharacterEndPath         += OnCharacterEndPath;
        EventManager.OnHotspotStopMovingTo      += OnHotspotStopMovingTo;
        EventManager.OnClickConversation        += OnConversationChoice;
        EventManager.OnAfterChangeScene += OnAfterChangeScene;

        // OnControllerUpdate
        this.UpdateAsObservable()
            .Where(_ => InputSourceSeeker.instance != null)
            .Where(_ => KickStarter.player != null)
            .Subscribe(x => { Update_IconDisplayOnController(); });

        //sense

            senseCharSharedMaterial = Resources.Load<Material>("Char");

            // This must come after the material load above, because CheckSceneSense calls
            // sharedMaterialBoolean, which writes to that material.
            CheckSceneSense();


    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.OnHotspotInteract          -= OnHotspotInteract;
        EventManager.OnHotspotReach             -= OnHotspotReach;
        EventManager.OnCharacterEndPath         -= OnCharacterEndPath;
        EventManager.OnHotspotStopMovingTo      -= OnHotspotStopMovingTo;
        EventManager.OnClickConversation        -= OnConversationChoice;
        EventManager.OnAfterChangeScene         -= OnAfterChangeScene;
    }

    void OnAfterChangeScene(LoadingGame loadingGame)
    {
        CheckSceneSense();
    }


    //sense
    public GameObject senseVirtualGeometry;
        public GameObject senseGeometry;

        private Material senseCharSharedMaterial;

  /// <summary>
  /// Writes 1 or 0 to _GreyscaleBlend on the material asset loaded from Resources, not on a
  /// per-renderer copy.
  /// </summary>
  public       void sharedMaterialBoolean(bool IsEnable)
        {
            if (IsEnable)
            {
                senseCharSharedMaterial.SetFloat("_GreyscaleBlend",1f);
            }
            else
            {
                senseCharSharedMaterial.SetFloat("_GreyscaleBlend",0f);

            }
        }

        /// <summary>
        /// The flags and the greyscale blend are reset first, so a scene without sense geometry
        /// ends with IsSense false. If any step in the try block throws, for example because a
        /// lookup result is null when SetActive is called on it, the rest is skipped and IsSense
        /// stays false. The virtual geometry may already be active by then.
        /// </summary>
        void CheckSceneSense()
        {

            IsSense             = false;
            IsSenseVirtualOn = false;
            sharedMaterialBoolean(false);

            try
            {

                senseVirtualGeometry   = UtilGameObject.Find<GameObject>("_VirtualGeometry");


                senseVirtualGeometry.SetActive(true);
                // Only objects in the tree that have a SpriteRenderer or ParticleSystem move to
                // the VirtualGeometry layer.
                SetLayerRecursively(senseVirtualGeometry.gameObject, LayerMask.NameToLayer("VirtualGeometry"));

                senseGeometry          = UtilGameObject.Find<GameObject>("_SetGeometry");



                IsSense = true;
            }
            catch (Exception e)
            {
                //Gets executed when any exception occured
            }
        }

        /// <summary>
        /// Depth-first: a parent is checked before its children, and children are visited even when
        /// the parent itself keeps its layer.
        /// </summary>
        void SetLayerRecursively(GameObject obj, int newLayer)
        {
            if (obj.GetComponent<SpriteRenderer>() || obj.GetComponent<ParticleSystem>())
            {
                obj.layer = newLayer;
            }

            foreach (Transform child in obj.transform)
            {
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }



  /// <summary>
  /// True only when both geometry lookups in CheckSceneSense finished without an exception.
  /// </summary>
  public bool IsSense;
  public bool IsSenseVirtualOn;

  /// <summary>
  /// Relies on CheckSceneSense having assigned senseVirtualGeometry for the current scene.
  /// </summary>
  public       void SenseVirtualOff()
        {
            senseVirtualGeometry.SetActive(false);
        }









    void OnConversationChoice(Conversation conversation, int optionID)
    {
        // optionID is 1-based and is read at index optionID - 1. With 3 options, optionID 3 reads
        // index 2, and optionID 4 returns here.
        if (conversation.options.Count < optionID) return;
        if (conversation.options[optionID - 1].label.Contains("bounce"))
        {
            int    tempID = GlobalVariables.GetIntegerValue(1);
            // For example, an object named "Conversation: Door" and a global integer 1 value of 2
            // give the key "Door_2".
            string key    = conversation.gameObject.name.Replace("Conversation: ", "") + "_" + tempID;

            // Only the first local variable whose label matches exactly is set; the method returns
            // right after it.
            foreach (GVar gVar in KickStarter.localVariables.localVars)
            {
                if (gVar.label.CompareTo(key) == 0)
                {
                    gVar.BooleanValue = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Hides the marker when the player stops walking to a hotspot: the ObjectManager's staging
    /// object if it has one, otherwise the marker itself. It then forgets the marker.
    /// </summary>
    void OnHotspotStopMovingTo(Hotspot hotspot)
    {
        Debug.Log("OnHotspotStopMovingTo " + hotspot.name);
        if (bufferObject != null)
        {
            if (bufferObject.GetComponent<ObjectManager>())
                bufferObject.GetComponent<ObjectManager>().staging.SetActive(false);
            else
                bufferObject.SetActive(false);
            bufferObject = null;
        }
    }

    /// <summary>
    /// Talk shows the given hotspot's own marker; Walk spawns the fading walk marker at a point.
    /// </summary>
    public enum InteractionSpot
    {
        Walk,
        Talk
    }

    /// <summary>
    /// Runs each frame once InputSourceSeeker and the player exist. InteractionShow is called only
    /// when the nearest hotspot changes, not every frame.
    /// </summary>
    void Update_IconDisplayOnController()
    {
        if (KickStarter.playerInteraction.GetHotspotMovingTo()) return;
        if (InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
        {
            // With mouse or tap input the field is only cleared and the marker is left alone. When
            // controller input resumes, the nearest hotspot then counts as new and is shown again.
            nearestHotspot = null;
            return;
        }

        if (KickStarter.stateHandler.gameState != GameState.Normal)
        {
            nearestHotspot = null;
            HideBufferObjectIfExist();
            return;
        }

        DetectHotspots hotspotDetector = KickStarter.player.hotspotDetector;
        if (hotspotDetector.NearestHotspot != null)
        {
            if (hotspotDetector.NearestHotspot != nearestHotspot)
            {
                nearestHotspot = hotspotDetector.NearestHotspot;
                InteractionShow(IntractIconManager.InteractionSpot.Talk, nearestHotspot.gameObject, Vector2.zero);
            }
        }
        else
        {
            nearestHotspot = null;
            HideBufferObjectIfExist();
        }
    }

    /// <summary>
    /// The hotspot whose marker the controller path last showed; null forces the next nearest
    /// hotspot to be shown.
    /// </summary>
    private Hotspot nearestHotspot;

    void OnHotspotInteract(Hotspot hotspot, Hotspot.Button button)
    {
        // Marker display is skipped in scenes named exactly 2_MapSelector or 3_MapSelector.
        if (SceneManager.GetActiveScene().name.CompareTo("2_MapSelector") == 0 ||
            SceneManager.GetActiveScene().name.CompareTo("3_MapSelector") == 0)
            return;
        InteractionShow(IntractIconManager.InteractionSpot.Talk, hotspot.gameObject, Vector2.zero);
    }

    void OnHotspotReach(Hotspot hotspot, Hotspot.Button button)
    {
        // The marker is hidden once the player arrives at the hotspot.
        HideBufferObjectIfExist();
    }

    void OnCharacterEndPath(AC.Char character, Paths path)
    {
        if (bufferObjectWalk != null) Destroy(bufferObjectWalk);
    }

    void OnInventoryAdd(InvItem invItem , int value)
    {
        bool isItem = false;
        // Item property 21 decides whether the ItemGet menu may open.
        if (invItem.GetProperty(21).BooleanValue)
        {
            // Itemだった
            isItem = true;
        }


        Scene scene = SceneManager.GetActiveScene();
        // On bools, & evaluates both sides but gives the same result as &&. The menu opens only
        // for items in scenes whose name contains none of Thinking, Specific, Debug or Title.
        if (!(scene.name.Contains("Thinking") || scene.name.Contains("Specific") || scene.name.Contains("Debug") || scene.name.Contains("Title")) & isItem)
        {
            //ItemGetアイコン出して
            Debug.Log("ItemGet Turn on");
            PlayerMenus.GetMenuWithName("ItemGet").TurnOn(true);
        }
    }

    /// <summary>
    /// Both old markers are cleared first, so each call leaves at most one marker of either kind.
    /// The Talk case needs a hotspot with a parent, a grandparent and at least one child. The Walk
    /// case ignores the hotspot argument, which callers may pass as null.
    /// </summary>
    public void InteractionShow(InteractionSpot spot, GameObject hotspot, Vector2 point)
    {
        HideBufferObjectIfExist();
        if (bufferObjectWalk != null) Destroy(bufferObjectWalk);
        if (spot == InteractionSpot.Talk)
        {
            // This runs after the old markers are removed, so a hotspot that is off leaves no
            // marker at all.
            if (!hotspot.GetComponent<Hotspot>().IsOn()) return;
            // The grandparent is kept only if it has an ObjectManager whose unknown is set.
            // Otherwise bufferObject is replaced by the hotspot's first child before anything is
            // shown.
            bufferObject = hotspot.transform.parent.parent.gameObject;

            if (bufferObject.GetComponent<ObjectManager>())
            {
                if (bufferObject.GetComponent<ObjectManager>().unknown != null)
                    bufferObject.GetComponent<ObjectManager>().staging.SetActive(true);
                else
                {
                    bufferObject = hotspot.transform.GetChild(0).gameObject;
                    bufferObject.SetActive(true);
                }
            }
            else
            {
                bufferObject = hotspot.transform.GetChild(0).gameObject;
                bufferObject.SetActive(true);
            }
        }
        else if (spot == IntractIconManager.InteractionSpot.Walk)
        {

            // The walk marker starts fully transparent and fades to opaque over 0.3 seconds.
            bufferObjectWalk                          = Instantiate(prefab_frag);
                bufferObjectWalk.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

           Vector2 tempvect = point;
                 // Snaps x to the odd number in its 2-unit cell: 4 gives FloorToInt(2)*2+1 = 5, 3
                 // gives 3, and -1 gives FloorToInt(-0.5)*2+1 = -1. For an integer target x, the
                 // marker therefore sits at x or x+1.
                 tempvect.x           = Mathf.FloorToInt(point.x/2)*2+1;
                // Assigning a Vector2 sets the marker's z to 0.
                bufferObjectWalk.transform.position = tempvect;
                bufferObjectWalk.GetComponent<SpriteRenderer>().DOFade(1f,0.3f).OnComplete(() =>
                        {
                        }
                    );
        }
    }

    void HideBufferObjectIfExist()
    {
        if (bufferObject != null)
        {
            if (bufferObject.GetComponent<ObjectManager>())
            {
                bufferObject.GetComponent<ObjectManager>().staging.SetActive(false);
                if (bufferObject.GetComponent<ObjectManager>().unknown.GetComponent<DOTweenAnimation>())
                {
                }
            }
            else
                bufferObject.SetActive(false);

            // Clearing the field makes a second call do nothing.
            bufferObject = null;
        }
    }

    public void setSpeechMenu(Menu _menu)
    {
        // Stored as given; getSpeechMenu returns the same reference, and this class does nothing
        // else with it.
        speechbuf = _menu;
    }

    public Menu getSpeechMenu()
    {
        return speechbuf;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
