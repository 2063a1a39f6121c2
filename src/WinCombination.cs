/*
 * Parses one winning combination from JSON and finds how long it should play. The symbol's active
 * time is extended by the longest activeTime of any symbol at the winning positions. A missing
 * "line" key gives -1. Symbol ids that the symbol table lacks keep the 2 second default and no
 * animation frame.
 */
using UnityEngine;



public class WinCombination
{
	public int line_id = -1;
	public float win_sum;
	public int win_symbol;
	public int multiplier;
	/// <summary>
	/// For each reel, the row indices of the winning positions, which index into
	/// winResultInt[reel].
	/// </summary>
	public int[][] win_symbols;
	public Color color = Color.white;
	public float playingTime = 2f;
	public EAnimationType animationFrame = EAnimationType.none;
	int[][] winResultInt;
	public WinCombination(JSON json, int[][] winResultInt)
	{
		line_id = json.fields.ContainsKey("line") ? json.ToInt("line") : -1;
		win_sum = json.ToFloat("win");
		win_symbol = json.ToInt("symbol");
		win_symbols = json.ToArray<int[]>("pos");
		multiplier = json.ToInt("multiplier");
        // A symbol id the pack lacks (such as the free-spins symbol 0) keeps no animation frame.
        if (SlotGame.current.symbols.ContainsKey(win_symbol))
            animationFrame = SlotGame.current.symbols[win_symbol].activeFrameType;
		this.winResultInt = winResultInt;
		playingTime = GetCombinationTime();
	}

	float GetCombinationTime()
	{
		if(win_symbol == 0) // Фриспины.
			return 2f;

		if(!SlotGame.current.symbols.ContainsKey(win_symbol))
			return 2f;
		
		float maxtime = SlotGame.current.symbols[win_symbol].activeTime;
		for(int reelId = 0; reelId < this.win_symbols.Length; reelId++)
		{
			for(int posId = 0; posId < this.win_symbols[reelId].Length; posId++)
			{
				// For example, if the win symbol lasts 2 s and reel 1 row 2 holds a symbol lasting
				// 3 s, the result is 3 s. Every symbol id found on the reels must be in the symbol
				// table.
				float curTime = SlotGame.current.symbols[this.winResultInt[reelId][this.win_symbols[reelId][posId]]].activeTime;
				if(curTime > maxtime)
					maxtime = curTime;
			}
		}
		return maxtime;
	}
}
