// The dialogs a machine opens around its spins, as the editor holds them: their buttons wired to
// the dialog's handlers (artefact, rate us, the confirmation to leave with coins left).
using UnityEngine;

public static partial class Scenes
{
	static void RegisterSlotParts()
	{
		dialogBuilders[typeof(ArtefactDialog)] = go => Button(go, "CloseButton", go.GetComponent<ArtefactDialog>(), "HideDialog");
		dialogBuilders[typeof(RateUsDialog)] = go =>
		{
			RateUsDialog dialog = go.GetComponent<RateUsDialog>();
			Button(go, "RateButton", dialog, "OnRateUsClick");
			Button(go, "CloseButton", dialog, "HideDialog");
		};
		dialogBuilders[typeof(ConfirmExitExtraGame)] = go =>
		{
			ConfirmExitExtraGame dialog = go.GetComponent<ConfirmExitExtraGame>();
			Button(go, "ContinueButton", dialog, "OnContinueClick");
			Button(go, "ExitButton", dialog, "OnExitClick");
		};
	}
}
