using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays the machine's clips from SlotGame's resources pack on the slot events, and its music:
/// the normal track, or the free-spins track between the start and the finish of free spins.
/// </summary>
public class SlotSounds : MonoBehaviour 
{
	private Dictionary<ESlotEvent, Action<EventMessage>> cues = new Dictionary<ESlotEvent, Action<EventMessage>>();
	private GameSound music;
	private bool freeSpins = false;

	private void Awake()
	{
		Cue(ESlotEvent.SlotEventBetClick, (pack, mes) => pack.buttonBet);
		Cue(ESlotEvent.SlotEventSpinClick, (pack, mes) => pack.buttonSpin);
		Cue(ESlotEvent.SlotEventReelStop, (pack, mes) => ((MessageStopReel)mes).reel.stopScenario.canUseStopSingleSound ? pack.reelSingleStop : null);
		// The player's stop (an automatic one has no message) sounds once as the reels begin to stop.
		Cue(ESlotEvent.SlotEventStopClick, (pack, mes) => mes != null && SlotGame.CurrentSpinMode.useSingleStopSound ? pack.reelSingleStop : null);
		Cue(ESlotEvent.AnticipationBegin, (pack, mes) => pack.reelAnticipation);
		// SlotEventWin comes after every spin; only a real win sounds.
		Cue(ESlotEvent.SlotEventWin, (pack, mes) => ((MessageSpinResult)mes).total_win > 0 ? pack.win : null);
		Cue(ESlotEvent.SlotEventBigWin, (pack, mes) => pack.bigWin);
		Cue(ESlotEvent.SlotEventMegaWin, (pack, mes) => pack.megaWin);
		Cue(ESlotEvent.SlotEventDoubleWin, (pack, mes) => pack.doubleWin);
		Cue(ESlotEvent.SlotEventDoubleLoose, (pack, mes) => pack.doubleLoose);
		Cue(ESlotEvent.DialogShow, (pack, mes) => pack.windowOpen);
		Cue(ESlotEvent.DialogHide, (pack, mes) => pack.windowClose);
		Cue(ESlotEvent.SlotEventButtonClick, (pack, mes) => pack.buttonDefault);
		cues.Add(ESlotEvent.SlotEventOnSlotLoaded, OnSlotLoaded);
		cues.Add(ESlotEvent.SlotEventStartFreeSpins, OnStartFreeSpins);
		cues.Add(ESlotEvent.SlotEventFinishFreeSpins, OnFinishFreeSpins);
		cues.Add(ESlotEvent.SlotEventSettingsMusicOn, OnMusicOn);
		cues.Add(ESlotEvent.SlotEventSettingsMusicOff, OnMusicOff);
		foreach (KeyValuePair<ESlotEvent, Action<EventMessage>> cue in cues)
		{
			EventAggregator.AddListener(cue.Key, cue.Value);
		}
	}

	private void OnDestroy()
	{
		foreach (KeyValuePair<ESlotEvent, Action<EventMessage>> cue in cues)
		{
			EventAggregator.RemoveListener(cue.Key, cue.Value);
		}
	}

	/// <summary>
	/// Cues before the pack has loaded play nothing.
	/// </summary>
	private void Cue(ESlotEvent eventType, Func<GameResourcesPack, EventMessage, AudioClip> clip)
	{
		cues.Add(eventType, mes => {
			if (SlotGame.current.resourcesPack != null)
				GameSound.PlayFX(clip(SlotGame.current.resourcesPack, mes));
		});
	}

	private void OnSlotLoaded(EventMessage mes)
	{
		PlayMusic();
	}

	/// <summary>
	/// Free spins won during free spins keep the track playing.
	/// </summary>
	private void OnStartFreeSpins(EventMessage mes)
	{
		if (!freeSpins)
		{
			freeSpins = true;
			PlayMusic();
		}
	}

	private void OnFinishFreeSpins(EventMessage mes)
	{
		freeSpins = false;
		PlayMusic();
	}

	private void OnMusicOn(EventMessage mes)
	{
		PlayMusic();
	}

	private void OnMusicOff(EventMessage mes)
	{
		if (music != null)
			music.FadeOut();
	}

	/// <summary>
	/// Fades out the track playing and loops the one for the current mode.
	/// </summary>
	private void PlayMusic()
	{
		OnMusicOff(null);
		GameResourcesPack pack = SlotGame.current.resourcesPack;
		if (pack != null)
			music = GameSound.PlayMusic(freeSpins ? pack.backgroundFreeSpins : pack.backgroundNormal, true);
	}
}
