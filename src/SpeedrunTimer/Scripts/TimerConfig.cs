/*
 * Serializable timer settings. The limit defaults to 1200 seconds, and the flags are ints
 * defaulting to 0.
 */
using UnityEngine;

[System.Serializable]
public class TimerSettings
{
    public int isDebug = 0;
    public int isControllerSwitch = 0;
    public float timeLimit = 20 * 60f;
    public float speedTimescale = 10f;
}

[System.Serializable]
public class TimerConfig
{
    public TimerSettings timerSettings = new TimerSettings();
}
