/*
 * Menu popup whose buttons depend on where it was opened and on whether a social login is active.
 * Init removes the buttons that do not apply. Each click handler opens another dialog, acts on the
 * current screen or raises an event, then closes the menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuDialog : DialogBase {
	
	public Transform buttonQuit;
	public Transform buttonPayouts;
	public Transform buttonLobby;
	public Transform buttonLogout;

	EMenuLocation menuLocation;

	public override EDialogType GetDialogType() {
		return EDialogType.MenuDialog;
	}

	/// <summary>
	/// The parameters must contain a "location" string. "lobby" removes the Payouts and Lobby
	/// buttons, and any other value removes Quit.
	/// </summary>
	public override void Init(Dictionary<string, object> parameters) {
		menuLocation = EMenuLocation.lobby;
		if( (string)parameters["location"] == "lobby" ) {
			Destroy(buttonPayouts.gameObject);
			Destroy(buttonLobby.gameObject);
		} else {
			Destroy(buttonQuit.gameObject);
		}

		var provider = SocialManager.current.GetCurrentProvider();
		// With no provider, the Logout button is destroyed and Init returns early. Otherwise its
		// label becomes the provider followed by " / Log Out".
		if(provider==null) {
			Destroy(buttonLogout.gameObject);
			return;
		}
		var buttonLabel = buttonLogout.GetComponentInChildren<UILabel>();
		buttonLabel.text = provider + " / " + "Log Out";
	}

	public void OnSettingsClick() {
		DialogManager.ShowDialog(EDialogType.SettingsDialog, null);
		CloseDialog();
	}

	public void OnHelpClick() {
		CloseDialog();
	}

	public void OnQuitClick() {
		Application.Quit();
	}

	public void OnLobbyClick() {
		ScreenBase.currentScreen.OnBackPress();
		CloseDialog();
	}

	public void OnPayoutsClick() {
		DialogManager.ShowDialog(EDialogType.PayoutsDialog, null);
		CloseDialog();
	}

	public void OnLogoutClick() {
		EventAggregator.CallEvent(ESlotEvent.SlotEventSocialLogout, new MessageSocial(SocialManager.current.GetCurrentProvider()));
		CloseDialog();
	}

	public override bool OnBackPress() {
		HideDialog();
		return false;
	}

	enum EMenuLocation {
		lobby = 0,
		slot = 1,
	}
}
