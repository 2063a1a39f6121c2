/*
 * Defines the message payloads passed through EventAggregator: a base class holding playingTime,
 * which defaults to 4 seconds, and subclasses that each carry the data for one kind of event. Most
 * subclasses parse a server JSON object, usually its "options" child, and set a shorter
 * playingTime of their own. Several, such as MessageHightLightBigSymbols, MessageOnSlotLoaded,
 * MessageShowPromotion, MessageShare and the enum-based MessageShowAds constructor, keep the
 * 4-second default. Some constructors also read live state from SlotGame.current, so they can only
 * run once that object exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EventMessage {
	
	//playing time need for queue event
	public float playingTime = 4f;

}

//Message for bonus data
public class MessageBonusInfo : EventMessage {
	/// <summary>
	/// These defaults mean "no daily bonus": type none, count 0 and id -1 stay as they are unless
	/// the "daily_bonus" object has an "id" field.
	/// </summary>
	public ECurrencyType dailyBonus_type = ECurrencyType.none;
	public int dailyBonus_count = 0;
	public int dailyBonus_id = -1;

	public int bonusTimer = 0;
	public int dailyBonusTimer = 0;

	/// <summary>
	/// The JSON must hold both "bonus" and "daily_bonus" objects, because time_left is read from
	/// each without a check.
	/// </summary>
	public MessageBonusInfo(JSON json) {
		playingTime = 0.1f;

		//get simple bonus
		JSON bonusInfo = json.ToJSON("bonus");
		bonusTimer = bonusInfo.ToInt("time_left");

		//get daily bonus
		JSON dailyBonusInfo = json.ToJSON("daily_bonus");
		dailyBonusTimer = dailyBonusInfo.ToInt("time_left");
		if(dailyBonusInfo.fields.ContainsKey("id")) {
			dailyBonus_id = dailyBonusInfo.ToInt("id");
			string bonusType = dailyBonusInfo.ToString("kind");
			// Maps the server's kind string to a currency type, so "money2" becomes gem. An
			// unrecognized kind leaves the type at none, but the amount is still read below.
			switch(bonusType) {
				case "money1":
					dailyBonus_type = ECurrencyType.coin;
				break;

				case "money2":
					dailyBonus_type = ECurrencyType.gem;
				break;

				case "wild":
					dailyBonus_type = ECurrencyType.wild;
				break;

				case "scatter":
					dailyBonus_type = ECurrencyType.scatter;
				break;

				case "bonus":
					dailyBonus_type = ECurrencyType.bonus;
				break;

				case "extra_package":
					dailyBonus_type = ECurrencyType.extra_package;
				break;

				case "stuff_extra_percents":
					dailyBonus_type = ECurrencyType.extra_percents;
				break;
			}

			dailyBonus_count = dailyBonusInfo.ToInt("amount");
		}
	}
}

//Message for play empty time
public class MessageEmpty : EventMessage {

	public MessageEmpty(float play_time) {
		playingTime = play_time;
	}
}

//Message for free spins result
public class MessageFreeSpinsResult : EventMessage {

	public int spinsCount;
	public float spinsWin;
	public bool hide_result;

	public MessageFreeSpinsResult(JSON json) {
		playingTime = 0.1f;
		// The count and win come from SlotGame.current at construction time, not from the JSON, so
		// the message captures the game state at the moment it is built.
		spinsCount = SlotGame.current.current_free_spin;
		spinsWin = SlotGame.current.free_spins_win;
		JSON options = json.ToJSON("options");
		if(options.fields.ContainsKey("hide")) {
			hide_result = options.ToBoolean("hide");
		}
		// The |= makes a zero total win force hiding even when "hide" is false. The result is
		// shown only when "hide" is absent or false and the win is nonzero.
		hide_result |= SlotGame.current.free_spins_win == 0;
	}
}

//Message for show unlock game
public class MessageGameAvailable : EventMessage {

	public int game_id;
	public MessageGameAvailable(JSON json) {
		playingTime = 0.2f;
		JSON options = json.ToJSON("options");
		game_id = options.ToInt("game_id");
	}
}

//Message for highlight coin
public class MessageHighlightCoin : EventMessage {
	public int symbol_id;
	public int reel_id;
	public int pos_on_reel;

	public MessageHighlightCoin(JSON json) {
		playingTime = 0.1f;
		JSON options = json.ToJSON("options");
		symbol_id = options.ToInt("symbol_id");
		// Takes the first reel whose position list is not empty. For example, pos [[],[2],[0]]
		// gives reel_id 1 and pos_on_reel 2. If every list is empty, both stay 0.
		int[][] pos = options.ToArray<int[]>("pos");
		for(int i=0; i<pos.Length; i++) {
			if(pos[i].Length > 0) {
				reel_id = i;
				pos_on_reel = pos[i][0];
				break;
			}
		}
	}
}

//Message for highlight stamps
public class MessageHightLightSymbols : EventMessage {

	public int symbol_id;
	public int[][] win_symbols;

	/// <summary>
	/// The constructor does not set this, so it stays 5 unless a caller changes it.
	/// </summary>
	public float hightLightTime = 5;

	public MessageHightLightSymbols(JSON json) {
		playingTime = 2f;

		JSON options = json.ToJSON("options");
		win_symbols = options.ToArray<int[]>("pos");

		symbol_id = options.ToInt("symbol_id");
	}
}

public class MessageHightLightBigSymbols : EventMessage {
	
	public int symbol_id = -1;
	public int width = 0;
	public int startReelId = 0;

	int[][] win_symbols;

	/// <summary>
	/// playingTime is not set here and stays at 4. startReelId is the first reel with any
	/// positions, so [[],[],[1,2]] gives 2.
	/// </summary>
	public MessageHightLightBigSymbols(JSON json) {
		JSON options = json.ToJSON("options");
		win_symbols = options.ToArray<int[]>("pos");

		for(int i = 0; i < win_symbols.Length; i ++) {
			if(win_symbols[i].Length > 0) {
				startReelId = i;
				break;
			}
		}

		symbol_id = options.ToInt("symbol_id");
		width = options.ToInt("width");
	}
}

//Message for SlotEventInitReels event
public class MessageInitReels : EventMessage {
	public Dictionary<int, List<SymbolInfo>> reels;
	public int[] start_positions;
}

//Message for show level up window
public class MessageLevelUpWindow : EventMessage {

	public int level = 1;
	public float reward;
	public float max_level_bet;
	public float max_level_lines;

	public MessageLevelUpWindow(JSON json) {
		playingTime = 0.1f;

		JSON options = json.ToJSON("options");

		level = options.ToInt("level");
		reward = options.ToFloat("amount");
		max_level_bet = options.ToFloat("max_level_bet");
		// The JSON value is read as an int and stored in a float field.
		max_level_lines = options.ToInt("max_level_lines");
	}
}

//Message for show lock reels
public class MessageLockReels : EventMessage {
	
	public List<int> lockedReels = new List<int>();
	
	public MessageLockReels(JSON json) {
		playingTime = 0f;

		JSON options = json.ToJSON("options");
		int[] ids = options.ToArray<int>("ids");
		// The parsed ids replace the empty list from the initializer, keeping the server's order.
		lockedReels = ids.ToList();
	}
}

//Message for slot loaded
public class MessageOnSlotLoaded : EventMessage {
	public GameResourcesPack pack;

	public MessageOnSlotLoaded(GameResourcesPack pack) {
		this.pack = pack;
	}
}

//Message for show share
public class MessageShare : EventMessage {
	public EShareType shareType;
	public string title = string.Empty;
	public string message = string.Empty;
	public string imageUrl = "https://fbcdn-photos-g-a.akamaihd.net/hphotos-ak-xpa1/t39.2081-0/p200x200/12056946_1507746992884061_2074747806_n.png";

	public MessageShare(EShareType shareType, string level, string coins) {
		this.shareType = shareType;
		// Only levelUp fills title and message, with the level and coin strings substituted for
		// the placeholders. Any other share type leaves both empty.
		switch(shareType) {
			case EShareType.levelUp:
				this.title = Localization.Get("TEXT_SHARE_1").Replace("&level_value", level).Replace("&coins_value", coins);
				this.message = Localization.Get("TEXT_SHARE_2");
			break;
		}
	}
}

//Message for reel shift
public class MessageShiftReel : EventMessage {

	public int reel_id = -1;
	public List<SymbolInfo> symbols = new List<SymbolInfo>();
	public int direction = 1;

	public MessageShiftReel(JSON json) {
		playingTime = 1f;//wait before rotating

		JSON options = json.ToJSON("options");
		int[] symbol_ids = options.ToArray<int>("symbols_id");
		reel_id = options.ToInt("id");
		direction = options.ToInt("direction");

		symbols = new List<SymbolInfo>();
		// Each id is resolved through SlotGame.current.symbols in symbols_id order, so every id
		// has to be present there.
		for(int i=0; i<symbol_ids.Length; i++) {
			symbols.Add(SlotGame.current.symbols[symbol_ids[i]]);
		}
	}
}

//Message for show ads
public class MessageShowAds : EventMessage {
	public EAdsType AdsType;

	public MessageShowAds(EAdsType _adsType) {
		AdsType = _adsType;
	}

	public MessageShowAds(JSON json) {
		// The JSON constructor shortens playingTime to 0.1, while the enum constructor above keeps
		// 4.
		playingTime = 0.1f;
		JSON options = json.ToJSON("options");
         AdsType = AdsController.ParseAdsType(options.ToString("kind"));
    }
}

//Message for show artifact
public class MessageShowArtefact : EventMessage {

	public string artifactName;

	public MessageShowArtefact(JSON json) {
		playingTime = 0.1f;
		JSON options = json.ToJSON("options");
		
		int lvl = options.ToInt("artefacts_level");

		// The integer division runs before FloorToInt, and each group of four levels shares one
		// bonus id. For example, level 6 gives bonus 2 and art 2, so "2_02". Level 8 gives bonus
		// 2, and art 0 becomes 4, so "2_04".
		int bonus_id = Mathf.FloorToInt((lvl - 1)/4) + 1;
		int art_id = lvl % 4;
		art_id = art_id == 0 ? 4 : art_id;
		artifactName = bonus_id + "_" + art_id.ToString().PadLeft(2, '0');
		if(Game.debug) {
			Debug.LogWarning( artifactName );
		}
	}
}
 
//Message for show lines
public class MessageShowLines : EventMessage {

	public int[] lines = new int[0];

	/// <summary>
	/// The params form always uses 1.6 seconds; the second constructor takes an explicit time.
	/// </summary>
	public MessageShowLines(params int[] lines) {
		this.lines = lines;
		playingTime = 1.6f;
	}

	public MessageShowLines(int[] lines, float time) {
		this.lines = lines;
		playingTime = time;
	}
}

//Message for open promotion
public class MessageShowPromotion : EventMessage {
	public PromotionWindowData promotion;

	public MessageShowPromotion(JSON json) {
		promotion = new PromotionWindowData(json);
	}
}

//Message for spin command
public class MessageSpin : EventMessage {

	public List<int> reels = new List<int>();

	/// <summary>
	/// The ids are copied into the list in order, and no ids give an empty list.
	/// </summary>
	public MessageSpin(params int[] ids) {
		playingTime = 0.1f;

		for(int i=0; i<ids.Length; i++) {
			reels.Add(ids[i]);
		}
	}
}
