/*
 * Clears all ProCamera2D targets from a navigation camera that is found by a fixed scene path. Run
 * removes the targets on each of its two calls and pauses the action list for one default pause
 * between them. Skip calls Run once.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

namespace AC
{
    [System.Serializable]
    public class ActionProCamera2DClearTarget : Action
    {
        public int parameterID = -1;
        public GameObject navcam;

        public ActionProCamera2DClearTarget()
        {
            this.isDisplayed = true;
            category = ActionCategory.Custom;
            title = "ProCamera2D Clear Target";
            description = "This is a blank Action template.";
        }

        override public void AssignValues(List<ActionParameter> parameters)
        {
            // The parameters list is ignored, and Run needs this lookup to have found the object.
            navcam = UtilGameObject.Find<GameObject>("_Cameras/_GameCameras/NavCam 1", false, null);
        }

        override public float Run()
        {
            // This runs before the isRunning check, so the targets are removed on both calls.
            navcam.GetComponent<ProCamera2D>().RemoveAllCameraTargets(0f);

            if (!isRunning)
            {
                isRunning = true;
                return defaultPauseTime;
            }
            else
            {
                isRunning = false;
                return 0f;
            }
        }

        override public void Skip()
        {
            Run();
        }
    }
}
