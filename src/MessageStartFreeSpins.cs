/*
 * Holds the free spin count, read as an int from the command's "options" field.
 */
using UnityEngine;

public class MessageStartFreeSpins : EventMessage {

	public int free_spins_count;

	public MessageStartFreeSpins(JSON json)
	{	
		free_spins_count = json.ToInt("options");

		playingTime = 0.1f;
	}
}
