/*
 * Triggers a controller vibration through Rewired, but only while controller input is active. With
 * a positive delay, the first Run returns that delay and the second call vibrates. Otherwise it
 * vibrates on the first call.
 */
using UnityEngine;

namespace AC
{
    [System.Serializable]
	public class ActionControllerVibration : Action
	{
		public enum VibrationPreset { Light, Medium, Heavy, Custom}

		public int motorIndex;
		public float motorLevel;
		public float duration;
		public float delay;

        public VibrationPreset preset = VibrationPreset.Custom;


		public ActionControllerVibration ()
			{
				this.isDisplayed = true;
				category = ActionCategory.Custom;
				title = "Control Vibration";
				description = "This is a blank Action template.";
			}


			override public float Run ()
			{
				if (!isRunning)
				{
					// With delay 0.5, the first call returns 0.5 seconds and the vibration fires
					// on the next call.
					if (delay > 0)
					{
						isRunning = true;
						return delay;
					}
					else
					{
						// Controller input is checked when the vibration fires, not when the delay
						// starts.
						if (InputSourceSeeker.instance.DuringControllerInput)
						{
							ACInputRewired.instance.Vibration(motorIndex, motorLevel, duration);
						}

						return 0;
					}
				}
				else
				{
					isRunning = false;

					if (InputSourceSeeker.instance.DuringControllerInput)
					{
						ACInputRewired.instance.Vibration(motorIndex, motorLevel, duration);
					}
					return 0;
				}
			}
	}
}
