/// <summary>
/// Events of EventAggregator. Its Awake seeds the values 0 to 94, so the list stays below 95.
/// </summary>
public enum ESlotEvent {
	// event queue
	QueueEventEmptyEvent,
	/// <summary>
	/// Values are implicit, counted from QueueEventEmptyEvent at 0, so QueueEventPause is 1 and
	/// each name's number is its place in the list; inserting a name shifts every name after it.
	/// </summary>
	QueueEventPause,
	/// <summary>
	/// AdsController's ShowAds coroutine raises this once the queue is paused or no longer running.
	/// </summary>
	QueueEventResume,
	QueueEventStartLoop,
	QueueEventFinishLoop,

	// slot loading
	SlotEventOnSlotLoaded,
	/// <summary>
	/// Value 6, because six names come before it.
	/// </summary>
	SlotEventOnSlotUnloaded,
	SlotEventReceiveReels,
	SlotEventSpinModeChanged,

	// spin and controls
	SlotEventTrySpin,
	SlotEventSpinClick,
	SlotEventSpin,
	SlotEventCanSpin,
	SlotEventCanStop,
	SlotEventStopClick,
	SlotEventStop,
	SlotEventStopAutoSpin,
	SlotEventLockSpinButton,
	SlotEventLockButtons,
	SlotEventUnlockButtons,
	SlotEventBetClick,
	SlotEventReceiveSpinResult,
	SlotEventReelStop,
	SlotEventReelStopSingle,
	SlotEventAllReelsStop,
	AnticipationBegin,

	// wins
	SlotEventWin,
	SlotEventShowWinCombination,
	SlotEventSkipWinAnimation,
	SlotEventShowLines,
	SlotEventBigWin,
	SlotEventMegaWin,
	SlotEventHighlightSymbols,
	SlotEventHighlightBigSymbolStart,
	SlotEventHighlightBigSymbolFinish,
	SlotEventHighlightCoin,

	// spin reply commands
	SlotEventLockReels,
	SlotEventShiftReel,
	SlotEventStartFreeSpins,
	SlotEventShowFreeSpinsWin,
	SlotEventFinishFreeSpins,
	SlotEventStartBonusGame,
	SlotEventStartDouble,
	SlotEventDoubleWin,
	SlotEventDoubleLoose,
	SlotEventLevelUp,
	SlotEventShowArtefact,
	SlotEventShowGameAvailableWin,
	SlotEventShowRateUsWin,
	SlotEventShowPromotion,
	/// <summary>
	/// Value 50; AdsController listens for it and reads its message as a MessageShowAds.
	/// </summary>
	ShowAds,
	OnGetVideoReward,

	// bonuses
	SlotEventOnGetBonusInfo,
	SlotEventBonusTimerStarted,
	SlotEventBonusTimerFinished,
	SlotEventBonusCollect,
	SlotEventDailyBonusTimerStarted,
	SlotEventDailyBonusTimerFinished,
	SlotEventDailyBonusCollect,

	// player, shop, other games
	SlotEventPlayerReinited,
	SlotEventOnPurchaseEvent,
	SlotEventOnReceiveDirectBanners,

	// social
	SlotEventSocialLogin,
	SlotEventSocialLogout,
	SlotEventSocialShare,
	SlotEventSocialProfileChanged,
	SlotEventFBInited,
	SlotEventFBLoggedIn,
	SlotEventFBLoginFiled,

	// interface and settings
	DialogShow,
	DialogHide,
	SlotEventButtonClick,
	SlotEventSettingsMusicOn,
	/// <summary>
	/// The last name, at 73, so 21 more values fit under the bound of 95.
	/// </summary>
	SlotEventSettingsMusicOff
}
