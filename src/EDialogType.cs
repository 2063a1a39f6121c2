/// <summary>
/// One value a dialog. DialogManager loads the prefab Resources/Dialogs/&lt;value name&gt;, so each
/// name is the prefab's name.
/// </summary>
public enum EDialogType {
	invalid,

	// common
	ErrorDialog,
	LoadGameDialog,
	MenuDialog,
	SettingsDialog,
	PayoutsDialog,

	// shop and ads
	BuyDialog,
	ExtraShopDialog,
	MoneyFinishDialog,
	OtherGameDialog,
	SeldatraInterstitialDialog,
	EarnedVideoRewardDialog,

	// lobby bonuses and map
	BonusBuyback,
	WheelResultDialog,
	MapDialog,
	UnlockNewSlot,

	// slot machine
	ConfirmExitSlotDialog,
	BigWinDialog,
	MegaWinDialog,
	LevelUpDialog,
	ArtefactDialog,
	RateUsDialog,

	// bonus games
	BonusGameBoxes,
	BonusGameCoin,
	BonusGameMatch3
}
