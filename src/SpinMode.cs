/*
 * Holds one set of reel spin settings, read from JSON where present and otherwise left at the
 * defaults. Durations, delays and accelerations arrive as integer milliseconds and are stored as
 * seconds, while speeds, ratios and pixel offsets are taken as given. The nested "win" object
 * builds the WinParameters that control how wins are shown.
 */
using UnityEngine;


	public class SpinMode
	{
		public bool useAnticipation = false;
		/// <summary>
		/// One entry per reel; the defaults assume five reels.
		/// </summary>
		public int[] directions = new[] {+1, +1, +1, +1, +1};
		public float spinSpeed = 12f;
		public float spinDuration = 2.0f;
		/// <summary>
		/// The default arrays hold five zero delays; a JSON array replaces one with its own length.
		/// </summary>
		public float[] spinStartDelay = new float[5];
		public float[] spinStopDelay = new float[5];
		public float spinStartAcceleration = 0.1f;
		public float spinAccelerationRatio = 0.1f;
		public float spinStopDeceleration = 0.1f;
		public float spinDecelerationRatio = 0.1f;
		public float bounceDuration = .2f;
		public float bounceImpositionPxl = 40f;
		public float bounceStopDuration = .2f;
		public float bounceStopImpositionPxl = 40f;
		public bool canSpin = true;
		public bool canStop = true;
		public bool useSingleStopSound = true; //Играть один звук в момент начала остановки барабанов.
        public WinParameters winParameters = new WinParameters();

		public SpinMode(JSON json)
		{
			if (json.fields.ContainsKey("directions"))
				directions = json.ToArray<int>("directions");
			if (json.fields.ContainsKey("spinSpeed"))
				spinSpeed = json.ToFloat("spinSpeed");
			if (json.fields.ContainsKey("spinDuration"))
				spinDuration = json.ToInt("spinDuration")*0.001f;
			if (json.fields.ContainsKey("spinStartDelay"))
			{
				// Each delay is converted per reel, so [0, 200, 400] becomes 0, 0.2 and 0.4
				// seconds.
				var delays = json.ToArray<int>("spinStartDelay");
				spinStartDelay = new float[delays.Length];
				for (var x = 0; x < delays.Length; x++)
					spinStartDelay[x] = delays[x]*0.001f;
			}
			if (json.fields.ContainsKey("spinStartAcceleration"))
				spinStartAcceleration = json.ToInt("spinStartAcceleration")*0.001f;
			if (json.fields.ContainsKey("spinAccelerationRatio"))
				spinAccelerationRatio = json.ToFloat("spinAccelerationRatio");
			if (json.fields.ContainsKey("spinStopDeceleration"))
				spinStopDeceleration = json.ToInt("spinStopDeceleration")*0.001f;
			if (json.fields.ContainsKey("spinDecelerationRatio"))
				spinDecelerationRatio = json.ToFloat("spinDecelerationRatio");
			if (json.fields.ContainsKey("spinStopDelay"))
			{
				var delays = json.ToArray<int>("spinStopDelay");
				spinStopDelay = new float[delays.Length];
				for (var x = 0; x < delays.Length; x++)
					spinStopDelay[x] = delays[x]*0.001f;
			}
			if (json.fields.ContainsKey("bounceDuration"))
				bounceDuration = json.ToInt("bounceDuration") * 0.001f;
			if (json.fields.ContainsKey("bounceImpositionPxl"))
				bounceImpositionPxl = json.ToFloat("bounceImpositionPxl");
			if (json.fields.ContainsKey("bounceStopDuration"))
				bounceStopDuration = json.ToInt("bounceStopDuration") * 0.001f;
			if (json.fields.ContainsKey("bounceStopImpositionPxl"))
				bounceStopImpositionPxl = json.ToFloat("bounceStopImpositionPxl");
			if (json.fields.ContainsKey("canSpin"))
				canSpin = json.ToBoolean("canSpin");
			if (json.fields.ContainsKey("canStop"))
				canStop = json.ToBoolean("canStop");
			if (json.fields.ContainsKey("useSingleStopSound"))
				useSingleStopSound = json.ToBoolean("useSingleStopSound");
			if (json.fields.ContainsKey("useAnticipation"))
				useAnticipation = json.ToBoolean("useAnticipation");
			if (json.fields.ContainsKey("win")) {
				this.winParameters = new WinParameters (json.ToJSON ("win"));
			}
		}
        public SpinMode()
        {
            
        }
}    

/// <summary>
/// Settings for showing wins. Present keys override the defaults, and time_all_win_lines is
/// converted from milliseconds, so 3000 becomes 3 seconds.
/// </summary>
public class WinParameters {
    public bool loop_single_win_lines = false;
    public bool show_all_win_lines = true;
    public float time_all_win_lines = 2f;
    public bool show_win_animations = true;
    public WinParameters () {
    }
    public WinParameters (JSON json) {
        if (json.fields.ContainsKey ("show_all_win_lines")) {
            show_all_win_lines = json.ToBoolean ("show_all_win_lines");
        }
        if (json.fields.ContainsKey ("time_all_win_lines")) {
            time_all_win_lines = json.ToInt ("time_all_win_lines") * 0.001f;
        }
        if (json.fields.ContainsKey ("show_win_animations")) {
            show_win_animations = json.ToBoolean ("show_win_animations");
        }
        // JSON has no key for this flag, so it always ends up false.
        this.loop_single_win_lines = false;
    }
}
