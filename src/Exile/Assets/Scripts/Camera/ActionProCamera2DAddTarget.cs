/*
 * Adds a child object named CameraTarget, found under a character, as an extra follow target of
 * the ProCamera2D on the NavCam 1 object. AssignValues finds the camera object and resolves the
 * character, which is either the player by ID or a scene character by constant ID, parameter or
 * field. Run then uses both. Run takes two calls: the first adds the target and returns the
 * default pause, and the second only clears isRunning and returns zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

namespace AC
{
    [System.Serializable]
    public class ActionProCamera2DAddTarget : Action
    {
        public int parameterID = -1;
        public int playerID = -1;
        public bool isPlayer;
        public int charToCameraID;
        public int charToCameraParameterID = -1;
        public Char charToCamera;
        protected Char runtimeCharToCamera;
        private GameObject navcam;

        public ActionProCamera2DAddTarget()
        {
            this.isDisplayed = true;
            category = ActionCategory.Custom;
            title = "ProCamera2D AddTarget";
            description = "This is a blank Action template.";
        }

        override public void AssignValues(List<ActionParameter> parameters)
        {
            navcam = UtilGameObject.Find<GameObject>("_Cameras/_GameCameras/NavCam 1", false, null);

            if (isPlayer)
            {
                runtimeCharToCamera = AssignPlayer(playerID, parameters, charToCameraParameterID);
            }
            else
            {
                runtimeCharToCamera = AssignFile(parameters, charToCameraParameterID, charToCameraID, charToCamera);
            }
        }

        override public float Run()
        {
            GameObject cameraTarget = null;
            try
            {
                // The search is rooted at the resolved character's transform. If the character is
                // missing, the exception is logged, cameraTarget stays null and no target is
                // added.
                cameraTarget = UtilGameObject.Find<GameObject>("CameraTarget", true, runtimeCharToCamera.gameObject.transform);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }

            if (cameraTarget != null && !isRunning)
            {
                // Gives the target influence 1 on both axes, a zero blend-in duration and no
                // offset.
                navcam.GetComponent<ProCamera2D>().AddCameraTarget(cameraTarget.transform, 1f, 1f, 0f, Vector2.zero);
            }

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
