/*
 * Rate-us prompt that resumes the EventAggregator queue when it is closed through CloseDialog, by
 * raising QueueEventResume.
 */
using UnityEngine;

public class RateUsDialog : DialogBase {

	public override EDialogType GetDialogType() {
		return EDialogType.RateUsDialog;
	}

	public void OnRateUsClick() {
      	CloseDialog();

		// CloseDialog has already raised the resume, and raising it again only clears the pause
		// flag once more. Back press uses HideDialog and raises no resume.
		EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);

		Application.OpenURL(Game.current.gameSettings.update_url);
	}

	//close window
	public override void CloseDialog() { 
		base.CloseDialog();

		//resume after close window
		EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
	}

	public override bool OnBackPress() {
		HideDialog();
		return false;
	}
}
