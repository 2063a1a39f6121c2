/*
 * Loads promoted-game entries from the server in two chained requests, first the general list and
 * then the direct banners, and sorts each entry into the icon, banner or direct-banner list by its
 * type. When the second request ends, it raises the direct-banner event and runs the callback
 * given to Init. Awake must set current before Init is called. Show opens a dialog with the icon
 * or banner list, and GetRandomDirect picks one direct banner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OtherGamesController : MonoBehaviour
{

	public static OtherGamesController current;
    /// <summary>
    /// Set by Init and run once both requests have finished, whether or not they succeeded.
    /// </summary>
    Action OnOtherGameInited;

	public List<OtherGamesInfo> otherGamesListIcons = new List<OtherGamesInfo>();
	public List<OtherGamesInfo> otherGamesListBanners = new List<OtherGamesInfo>();
	public List<OtherGamesInfo> otherGamesListDirect = new List<OtherGamesInfo>();


	void Awake()
	{
		current = this;
	}

    public static void Init(Action onInited)
    {
        current.OnOtherGameInited = onInited;
        GameServer.current.Request("other_games/list", "POST", current.OnLoadOtherGames);

    }

	/// <summary>
	/// Entries of other types, direct banners included, are dropped here. The direct-banner request
	/// is sent even when this one failed.
	/// </summary>
	void OnLoadOtherGames(RequestData req)
	{
		if(req.isSuccess && req.Result.fields.ContainsKey("list"))
		{
			foreach( var game in req.Result.ToArray<JSON>("list"))
			{
				OtherGamesInfo info = new OtherGamesInfo(game);
				switch (info.gameType) {
				case EOtherGameType.banner_game:
					otherGamesListBanners.Add(info);
					break;
				case EOtherGameType.icon_game:
					otherGamesListIcons.Add(info);
					break;
				}

			}

		}

		GameServer.current.Request("other_games/direct_banners", "POST", current.OnLoadOtherGamesDirect);
	}

	void OnLoadOtherGamesDirect(RequestData req)
	{
		if(req.isSuccess && req.Result.fields.ContainsKey("list"))
		{
			foreach( var game in req.Result.ToArray<JSON>("list"))
			{
				OtherGamesInfo info = new OtherGamesInfo(game);
				switch (info.gameType) {
				case EOtherGameType.direct_banner_game:
					otherGamesListDirect.Add(info);
					break;
				}

			}

		}

		EventAggregator.CallEvent(ESlotEvent.SlotEventOnReceiveDirectBanners, null);


        if (OnOtherGameInited != null)
            OnOtherGameInited();
	}

	/// <summary>
	/// An id of 1 shows the icon list and 2 the banner list; any other id, or an empty list, opens
	/// no dialog.
	/// </summary>
	public void Show(int other_games_id){

		Dictionary<string, object> param = new Dictionary<string, object>();
		int count = 0;

		switch (other_games_id) {
		case 1:
				param.Add("gameslist", otherGamesListIcons);
				count = otherGamesListIcons.Count;
			break;
		case 2:
				param.Add("singlelist", otherGamesListBanners);
				count = otherGamesListBanners.Count;
				break;

		}

		if(count == 0)
			return;

		DialogManager.ShowDialog(EDialogType.OtherGameDialog, param);
	}

	public OtherGamesInfo GetRandomDirect()
	{
		// The int overload excludes the upper bound. With an empty list it returns 0, and the
		// count check below keeps that index from being used.
		int index = UnityEngine.Random.Range(0, otherGamesListDirect.Count);

		if(otherGamesListDirect.Count > 0)
			return otherGamesListDirect [index];

		return null;
	}
}

public class OtherGamesInfo
{
	public string name;
	public string image_url;
	public string url;
	public bool isGame;
	public EOtherGameType gameType;

	public OtherGamesInfo(JSON json)
	{
		this.name = json.ToString("title");
		this.url = json.ToString("url");
		this.image_url = json.ToString("image_url");

		// The flags are checked in order, so an entry marked both icon and banner counts as an
		// icon. With no flag set, gameType keeps its default value.
		if (json.ToBoolean ("is_icon")) {
			this.gameType = EOtherGameType.icon_game;
		} else if (json.ToBoolean ("is_banner")) {
			this.gameType = EOtherGameType.banner_game;
		} else if (json.ToBoolean ("is_direct_banner")) {
			this.gameType = EOtherGameType.direct_banner_game;
		}

		this.isGame = json.ToBoolean("is_game");

		// Drops any query string and prefixes the server domain; for example, /img/a.png?v=2
		// becomes domain + /img/a.png.
		image_url = GameServer.current.domain + image_url.Split('?')[0];
	}

}
