/*
 * Starts a ProCamera2D shake on the NavCam 1 object, using the first preset of its shake
 * component. AssignValues finds the camera object that Run uses. Run shakes only on its first
 * call, while isRunning is false, and returns the default pause. The second call clears isRunning
 * and returns zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

namespace AC
{
    [System.Serializable]
    public class ActionProCamera2DShake : Action
    {
        public int parameterID = -1;
        public GameObject navcam;

        public ActionProCamera2DShake()
        {
            this.isDisplayed = true;
            category = ActionCategory.Custom;
            title = "ProCamera2D Shake";
            description = "This is a blank Action template.";
        }

        override public void AssignValues(List<ActionParameter> parameters)
        {
            navcam = UtilGameObject.Find<GameObject>("_Cameras/_GameCameras/NavCam 1", false, null);
        }

        override public float Run()
        {
            // The preset is looked up on both calls, including the one that does not shake, so the
            // shake component needs at least one preset whenever Run is called.
            ShakePreset preset = navcam.GetComponent<ProCamera2DShake>().ShakePresets[0];
            if (!isRunning) navcam.GetComponent<ProCamera2DShake>().Shake(preset);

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
