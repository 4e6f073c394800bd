using UnityEngine;
using System;
using AC;

public class LogoInitialize : MonoBehaviour
{
    private bool isStart;

    public SystemInput systemInput;

    public Cutscene actionList;

    // Start is called before the first frame update
    void Start()
    {
        this.isStart = false;
    }

    // Update is called once per frame
    void Update()
    {
        // KickStarter.saveSystem may not exist yet on the first frames, so this polls each frame.
        // isStart makes the save check start only once.
        if (!this.isStart && KickStarter.saveSystem)
        {
            this.isStart = true;

            KickStarter.saveSystem.CheckSaveDataExistence(() =>
            {
                // Input is enabled only after the save data check calls back.
                systemInput.isInput = true;
                Debug.Log("LogoInitialize Start end timescale:"+Time.timeScale);
            });
        }
    }
}
