/*
 * Clamps the x position of the object it is attached to between limits taken from Adventure
 * Creator scene attributes. The clamp runs in each LateUpdate during gameplay. The limits are
 * recomputed at Start, on scene start and after a scene change.
 */
using AC;
using UnityEngine;

public class PlayerMoveRestriction : MonoBehaviour
{
    private Transform tr;
    public  Vector2   horizontalLimits = new Vector2(-100, 100);

    void Start()
    {
        tr = transform;
        EventManager.OnAfterChangeScene += OnAfterSceneChange;
        EventManager.OnStartScene       += OnStartScene;
        SceneWidth();

    }

    /// <summary>
    /// If a Left attribute exists, the limits are (-left, right), with right defaulting to left:
    /// Left 30 alone gives (-30, 30), and Left 30 with Right 50 gives (-30, 50). Otherwise they are
    /// (-half, half) from HorizontalPosition, which is read in both cases.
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
                rightLimit = KickStarter.sceneSettings.GetAttribute((int)AttributeType.HorizontalPosition_Right).IntegerValue;
            }

            horizontalLimits = new Vector2(-1 * leftLimit, rightLimit);
        }
        else
        {
            horizontalLimits = new Vector2(-1 * halfWidth, halfWidth);
        }

    }

    void OnAfterSceneChange(LoadingGame loadingGame)
    {
        SceneWidth();
  
    }

    void OnStartScene()
    {
        SceneWidth();

    }

    /// <summary>
    /// Running in LateUpdate applies the clamp after that frame's Update movement.
    /// </summary>
    void LateUpdate()
    {
        if (KickStarter.stateHandler.IsInGameplay())
            RestrictPos();
    }

    void RestrictPos()
    {
        Vector3 Position = tr.position;
        float   minX     = horizontalLimits.x;
        float   maxX     = horizontalLimits.y;

        Position.x = Mathf.Clamp(Position.x, minX, maxX);

        tr.position = Position;
    }
}
