using UnityEngine;

/// <summary>
/// Sound toggles stored in PlayerPrefs as 1 or 0; a missing key reads as enabled.
/// </summary>
public class Settings {

	public static bool VoicesEnable {
		get {
			int value = PlayerPrefs.GetInt("VOICES_ENABLE", 1);
			// Only the stored value 1 means enabled, so any other integer reads as off.
			return (value == 1) ? true : false;
		}	
		set {
			// Saves at once so the choice survives a crash or forced quit.
			PlayerPrefs.SetInt("VOICES_ENABLE", (value) ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool FXEnable {
		get {
			int value = PlayerPrefs.GetInt("FX_ENABLE", 1);
			return (value == 1) ? true : false;
		}
		set {
			PlayerPrefs.SetInt("FX_ENABLE", (value) ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool MusicEnable {
		get {
			int value = PlayerPrefs.GetInt("MUSIC_ENABLE", 1);
			return (value == 1) ? true : false;
		}
		set {
			PlayerPrefs.SetInt("MUSIC_ENABLE", (value) ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
