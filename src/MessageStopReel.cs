/*
 * Event message that carries one UIReel reference.
 */
using UnityEngine;

public class MessageStopReel : EventMessage {

	public UIReel reel;
	
	public MessageStopReel(UIReel reel)
	{
		this.reel = reel;
	}
}
