/*
 * Settings dialog that mirrors GameSettings. Awake seeds the music and FX toggles and the language
 * label from the stored values, and the change handlers write new values back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsDialog : DialogBase {

	public UIToggle toggleVoices;
	public UIToggle toggleFx;
	public UIToggle toggleMusic;
	
	public UILabel labelLanguage;
	
	public UIPopupList languageList;
	
	public override EDialogType GetDialogType() {
		return EDialogType.SettingsDialog;
	}
	
	void Awake() {
		// startsActive is set in Awake so the toggles start in the stored state.
		toggleMusic.startsActive = GameSettings.MusicEnable;
		toggleFx.startsActive = GameSettings.FXEnable;
		
		labelLanguage.text = Localization.language;
	}
	
	public override void Init(Dictionary<string, object> parameters) {
	}
	
	public void OnLanguageChange() {
		labelLanguage.text = languageList.value;
		GameSettings.GameLanguage = languageList.value;
	}
	
	public void OnVoicesSet() {
	}
	
	public void OnFXSet() {
		// The setting is written only when it differs from the toggle, so callbacks repeating the
		// same value do not reassign it.
		if(GameSettings.FXEnable != toggleFx.value) {
			GameSettings.FXEnable = toggleFx.value;
		}
	}
	
	public void OnMusicSet() {
		if(GameSettings.MusicEnable != toggleMusic.value) {
			GameSettings.MusicEnable = toggleMusic.value;
		}
	}

	public override bool OnBackPress() {
		HideDialog();
		return false;
	}
}
