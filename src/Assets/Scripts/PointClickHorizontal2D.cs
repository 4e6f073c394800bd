/*
 * Turns clicks and InteractionA presses into player actions in a horizontal 2D scene. A button
 * press runs the selected hotspot's use interaction. A mouse click that is not over a hotspot or
 * UI walks the player to the clicked x, clamped to the scene limits and rounded, and shows a walk
 * marker through IntractIconManager. The limits and camera boundaries come from the same scene
 * attributes as PlayerMoveRestriction and are recomputed on scene start and change.
 */
using AC;
using Com.LuisPedroFonseca.ProCamera2D;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class PointClickHorizontal2D : MonoBehaviour
{
    /// <summary>
    /// Reassigned on each scene event before SceneWidth, which reads camera components from it.
    /// </summary>
    private Camera   mCamera;
    public  Vector2   horizontalLimits      = new Vector2(-100, 100);

    void Start()
    {
        mCamera = KickStarter.CameraMain;

        EventManager.OnAfterChangeScene += OnAfterSceneChange;
        EventManager.OnStartScene       += OnStartScene;

        EventManager.OnHotspotInteract += OnHotspotInteract;

        SceneWidth();
        // The Where clauses run in order and stop at the first false one. A frame passes only if
        // the scene is not named exactly Title or MapSelector, IntractIconManager.isNowProc is
        // false, the game is in gameplay, GetInputSystem is false, the interaction and movement
        // systems are enabled, and the left mouse button or InteractionA was pressed this frame.
        this.UpdateAsObservable().Where(_ => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.CompareTo("Title")!=0)
            .Where(_ => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.CompareTo("MapSelector")!=0).Where(_ => !Singleton<IntractIconManager>.s_Instance.isNowProc)
            .Where(_ =>
                KickStarter.stateHandler.IsInGameplay()).Where(_ =>
                !KickStarter.stateHandler.GetInputSystem()).Where(_ => KickStarter.stateHandler.GetInteractionSystem())
            .Where(_ => InputGetMouseButtonDown(0) ||
                        KickStarter.playerInput.InputGetButtonDown("InteractionA", false)).Where(_ =>
                KickStarter.stateHandler.GetMovementSystem()).Subscribe(_ =>
            {
                // klict check
                if (KickStarter.playerInteraction.IsMouseOverHotspot())
                    return;
                // An open Doc, Brain or SubtitlesBG menu swallows the press.
                if (PlayerMenus.GetMenuWithName("Doc").IsOn())
                    return;

                if (PlayerMenus.GetMenuWithName("Brain").IsOn())
                    return;

                if (PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn())
                    return;

                // Any accepted press first cancels a walk already heading to a hotspot.
                if (KickStarter.playerInteraction.GetHotspotMovingTo() != null)
                {
                    KickStarter.playerInteraction.StopMovingToHotspot();
                }

                // press Button
                if (KickStarter.player.hotspotDetector.GetSelected() != null &&
                    KickStarter.playerInput.InputGetButtonDown("InteractionA", false) &&
                    !InputGetMouseButtonDown(0))
                {
                    // This path is taken only when a hotspot is selected and InteractionA was
                    // pressed without a left click in the same frame.
                    KickStarter.player.hotspotDetector.GetSelected().RunUseInteraction();
                    return;
                }

                // move pos

                if (KickStarter.playerInteraction.GetHotspotMovingTo() == null &&
                    !KickStarter.playerMenus.EventSystem.IsPointerOverGameObject() && InputGetMouseButtonDown(0))
                {
                    // The z distance from the camera to the player puts the converted point on the
                    // player's depth plane. For example, a camera at z -10 and a player at z 0
                    // give 10.
                    float planeDist = KickStarter.player.transform.position.z - mCamera.transform.position.z;
                    var   point     = new Vector3(Input.mousePosition.x, Input.mousePosition.y, planeDist);
                    var   point2    = mCamera.ScreenToWorldPoint(point);

                    // Keeps the target inside the scene: with limits (-30, 30), a click at x 42.6
                    // becomes 30.
                    if (point2.x < horizontalLimits.x )
                        point2.x = horizontalLimits.x;

                    if (point2.x > horizontalLimits.y)
                        point2.x = horizontalLimits.y;


                    // x is rounded (12.4 becomes 12), and y is the player's own rounded y, so the
                    // walk is horizontal.
                    var point3 = new Vector2(Mathf.RoundToInt(point2.x),
                        Mathf.RoundToInt(KickStarter.player.transform.position.y));


                    /// For Horizontal
                    Singleton<IntractIconManager>.s_Instance.InteractionShow(
                        IntractIconManager.InteractionSpot.Walk, null, point3);

                    // The marker is placed before the move starts. InteractionShow snaps its x to
                    // an odd value, while the player walks to point3 itself.
                    KickStarter.player.MoveToPoint(point3);
                }
            });
    }

    void OnDestroy()
    {
        EventManager.OnAfterChangeScene -= OnAfterSceneChange;
        EventManager.OnStartScene       -= OnStartScene;
        EventManager.OnHotspotInteract  -= OnHotspotInteract;
    }
    
  bool InputGetMouseButtonDown(int button)
    {
        return Input.GetMouseButtonDown(button);
    }


    /// <summary>
    /// The player limits follow the same rules as PlayerMoveRestriction. The camera boundaries are
    /// always symmetric at ±HorizontalPosition, even when Left and Right attributes set other
    /// player limits. The camera settings are applied only when the camera has a
    /// ProCamera2DCinematics component.
    /// </summary>
    void SceneWidth()
    {
        int halfWidth = KickStarter.sceneSettings.GetAttribute((int)AttributeType.HorizontalPosition).IntegerValue;
        if (KickStarter.sceneSettings.GetAttribute((int)AttributeType.HorizontalPosition_Left) != null)
        {
            int leftLimit = KickStarter.sceneSettings.GetAttribute((int)AttributeType.HorizontalPosition_Left).IntegerValue;
            int rightLimit = leftLimit;
            if (KickStarter.sceneSettings.GetAttribute((int)AttributeType.HorizontalPosition_Right) != null)
            {
                rightLimit = KickStarter.sceneSettings.GetAttribute((int)AttributeType.HorizontalPosition_Right)
                    .IntegerValue;
            }

            horizontalLimits = new Vector2(-1 * leftLimit, rightLimit);
        }
        else
        {
            horizontalLimits = new Vector2(-1 * halfWidth, halfWidth);
        }


        if (mCamera.GetComponent<ProCamera2DCinematics>())
        {
            var cinematics = mCamera.GetComponent<ProCamera2DCinematics>().ProCamera2D;

            cinematics.GetComponent<ProCamera2DNumericBoundaries>().LeftBoundary  = -1 * halfWidth;
            cinematics.GetComponent<ProCamera2DNumericBoundaries>().RightBoundary = halfWidth;
         
            cinematics.GetComponent<ProCamera2DContentFitter>().ContentFitterMode =
                ContentFitterMode.AspectRatio;
            // A 16:9 target with letter- or pillarboxing enabled.
            cinematics.GetComponent<ProCamera2DContentFitter>().TargetAspectRatio = 16f / 9f;
            cinematics.GetComponent<ProCamera2DContentFitter>().UseLetterOrPillarboxing = true;
        }
    }

    void OnAfterSceneChange(LoadingGame loadingGame)
    {
        // The main camera is fetched again before SceneWidth uses it.
        mCamera = KickStarter.CameraMain;
        SceneWidth();
    }

    void OnStartScene()
    {
        mCamera = KickStarter.CameraMain;
        SceneWidth();
    }

    void OnHotspotInteract(Hotspot hotspot, Hotspot.Button button)
    {
        // Each hotspot interaction hands the fixed name "SearchPointSelect" to
        // ACSoundSupporter.InteractActionList.
        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SearchPointSelect");
    }
}
