/*
 * Keeps the player's voice, effects, music and language choices in PlayerPrefs through static
 * properties, and holds two server-supplied fields per instance. Each setter writes and saves at
 * once. The music setter also raises an on or off event, and the language setter pushes the value
 * into Localization. Missing keys read as enabled, or as English.
 */
using UnityEngine;

public class GameSettings {

	// Server settings, kept on Game.gameSettings.
	public int ad_rewardvideo_left;
	public string update_url = string.Empty;

	public static bool VoicesEnable {
		get {
			int value = PlayerPrefs.GetInt("VOICES_ENABLE", 1);
			// Any stored value other than 1 reads as false.
			return (value == 1) ? true : false;
		}	
		set {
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
			// SoundBackground plays or pauses the music on these.
			EventAggregator.CallEvent(value ? ESlotEvent.SlotEventSettingsMusicOn : ESlotEvent.SlotEventSettingsMusicOff, null);
		}
	}

	public static string GameLanguage {
		get {
			return PlayerPrefs.GetString("GAME_LANGUAGE", "English");
		}
		set {
			PlayerPrefs.SetString("GAME_LANGUAGE", value);
			PlayerPrefs.Save();
			Localization.language = value;
		}
	}
}
