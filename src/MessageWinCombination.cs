/*
 * Wraps a WinCombination and copies its playingTime onto the message.
 */
using UnityEngine;

public class MessageWinCombination : EventMessage {

	public WinCombination combination;

	public MessageWinCombination(WinCombination combination)
	{
		this.combination = combination;
		playingTime = combination.playingTime;
	}
}
