using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One machine (or other-games entry) on the lobby ring. Its data is a LobbyGameItemInfo; the
/// lock, load and progress signs are built on it from LobbyScreen's sprites.
/// </summary>
public class LobbyGameItem : MonoBehaviour {

	/// <summary>
	/// This flag is only held here; nothing in this class sets or reads it.
	/// </summary>
	public bool imageIsloaded;

	public LobbyGameItemInfo info = new LobbyGameItemInfo();
	// 1 icon games, 2 banner games, 3 direct banners (see OtherGamesController.Show).
	public int other_games_id;
	public UILabel nameLabel;

	internal LobbyGameItemHolder holder;
	GameInfo gameInfo;
	UI2DSprite stateSprite;
	UI2DSprite progressBg;
	UI2DSprite progressBar;

	public int game_id
	{
		get { return info.game_id; }
		set { info.game_id = value; }
	}

	public bool isOtherGames
	{
		get { return info.isOtherGames; }
		set { info.isOtherGames = value; }
	}

	/// <summary>
	/// A game missing from the server's list stays locked.
	/// </summary>
	public void Init(GameInfo gInfo)
	{
		gameInfo = gInfo;
		if (gInfo == null)
		{
			info.isUnlocked = false;
		}
		else
		{
			info.game_name = gInfo.name;
			info.isUnlocked = gInfo.unlocked;
			info.loadUrl = gInfo.loadUrl;
			info.needToLoad = !gInfo.built_in && !GameCache.isCached(gInfo.loadUrl);
			if (nameLabel != null)
				nameLabel.text = gInfo.name;
		}
		ShowState();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick()
	{
		if (isOtherGames)
		{
			OtherGamesController.current.Show(other_games_id);
			return;
		}
		// Locked games and games still downloading ignore the click.
		if (gameInfo == null || !info.isUnlocked || progressBar != null)
			return;

		if (info.needToLoad)
		{
			DialogManager.ShowDialog(EDialogType.LoadGameDialog,
				new Dictionary<string, object> { { "lobbyItem", this }, { "gameInfo", gameInfo } });
			return;
		}
		OpenGame();
	}

	// A press or drag on an item turns the ring, as one on the selector does.
	void OnPress(bool pressed)
	{
		LobbyGameSelector.instance.OnPress(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		LobbyGameSelector.instance.OnDrag(delta);
	}

	/// <summary>
	/// Downloads the bundle (LoadGameDialog calls this), writes it where GameInfo.cacheUrl points
	/// and opens the machine.
	/// </summary>
	public void Load()
	{
		progressBg = AddSprite("ProgressBg", LobbyScreen.current.bgProgressSprite, 20);
		progressBar = AddSprite("Progress", LobbyScreen.current.progressSprite, 21);
		progressBar.fillAmount = 0f;
		GameResourcesLoader.Load(info.loadUrl, OnLoaded);
	}

	void OnLoaded(WWW www)
	{
		progressBar.fillAmount = 1f;
		Destroy(progressBg.gameObject);
		Destroy(progressBar.gameObject);
		progressBar = null;
		if (www.error != null)
			return;

		GameCache.Save(info.loadUrl, www.bytes);
		info.needToLoad = false;
		ShowState();
		OpenGame();
	}

	void OpenGame()
	{
		Game.current.currentGame = gameInfo;
		Game.current.LoadScene("slot");
	}

	void ShowState()
	{
		Sprite sprite = null;
		if (!info.isUnlocked)
			sprite = LobbyScreen.current.lockSprite;
		else if (info.needToLoad)
			sprite = LobbyScreen.current.loadSprite;

		if (stateSprite != null)
			Destroy(stateSprite.gameObject);
		stateSprite = sprite != null ? AddSprite("State", sprite, 20) : null;
	}

	UI2DSprite AddSprite(string spriteName, Sprite sprite, int depth)
	{
		GameObject go = new GameObject(spriteName, new System.Type[]{typeof(UI2DSprite)});
		go.transform.SetParent(transform, false);
		UI2DSprite sp = go.GetComponent<UI2DSprite>();
		sp.sprite2D = sprite;
		sp.depth = depth;
		sp.MakePixelPerfect();
		return sp;
	}
}
