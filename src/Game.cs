/*
 * App-wide singleton that survives scene loads and runs start-up in a fixed chain. Awake sets the
 * frame rate, keeps the screen awake, initializes EventAggregator and fetches a push token through
 * an Android plugin. Start begins AppsFlyer tracking and sets the language, then polls until the
 * push token arrives before Player.Init runs. Player init leads to PriceManager, SocialManager, a
 * games/list request, parsing of the list, OtherGamesController.Init and finally the lobby scene.
 * It also routes the Escape key through ads, dialogs and the current screen, and collects
 * rewarded-video bonuses from the server.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

public class Game : MonoBehaviour
{
    public static Game current = null;

    public static bool debug
    {
        // With no Game instance yet, this returns true, so anything that checks debug before Awake
        // treats the build as a debug build.
        get
        {
            if (current == null)
                return true;
            return current.m_Debug;
        }
    }

    public bool m_Debug;

    public GameInfo currentGame;

    [Space(20)]
    public GameObject AdsControllersObject;

    [Space(10)]
    public int client_version = 1;
    public string package_name = "casino.cheetah.wizardsofslots";

	[Space(10)]
	public EGamePlatform gamePlatform = EGamePlatform.Android;

	public GameSettings gameSettings = new GameSettings();
    public List<GameInfo> gameList = new List<GameInfo>();

	[Header("AdMob")]
	[Space(5)]
	public string AdMobInterstitialID = string.Empty;
    public string AdMobBannerID = string.Empty;

	[Space(5)]
	[Header("AdColony Android")]
    public string AdColonyAppId = string.Empty;
    public string AdColonyZoneInt = string.Empty;
    public string AdColonyZoneVid = string.Empty;

	[Header("AdColony IOS")]
    public string AdColonyAppIdIOS = string.Empty;
    public string AdColonyZoneIntIOS = string.Empty;
    public string AdColonyZoneVidIOS = string.Empty;

	[Header("AdColony Amazon")]
    public string AdColonyAppIdAmazon = string.Empty;
    public string AdColonyZoneIntAmazon = string.Empty;
    public string AdColonyZoneVidAmazon = string.Empty;

	[Space(5)]
	[Header("UnityAds")]
	public string UnityAdsAppId = string.Empty;
	[Header("UnityAdsIOS")]
    public string UnityAdsAppIdIOS = string.Empty;

	[Space(5)]
	[Header("Vungle Android")]
    public string VungleAppId = string.Empty;
	[Header("Vungle IOS")]
    public string VungleAppIdIOS = string.Empty;

    [Space(20)]
    [Header("Push Notifications")]
	public string GoogleProjectID = "YOUR_GOOGLE_PROJECT_ID";
	[NonSerialized][HideInInspector]
	public string GooglePushToken = "null";

    AssetBundle currentSceneAssetBundle;

    void Awake()
    {
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        current = this;
        DontDestroyOnLoad(gameObject);
        EventAggregator.InitEventAggregator();
        DontDestroyOnLoad(AdsControllersObject);
        // Removed again in OnDestroy so the aggregator keeps no reference to a destroyed Game.
        EventAggregator.AddListener(ESlotEvent.OnGetVideoReward, OnGetVideoReward);
        // The using block disposes the Java object after the calls.
        using (var pluginClass = new AndroidJavaObject("mobi.seldatra.pushutils.gcm"))
        {
            pluginClass.CallStatic<string>("registerGCM", GoogleProjectID);
            // Assigning the returned string releases the WaitPushToken loop started in Start.
            GooglePushToken = pluginClass.CallStatic<string>("registerGCM", GoogleProjectID);			
		}	
	}

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.OnGetVideoReward, OnGetVideoReward);
    }

    void Start()
    {
        StartTrack();
        Localization.language = GameSettings.GameLanguage;
        StartCoroutine(WaitPushToken());
    }

    private void StartTrack()
    {
        // Sandbox and debug modes follow the debug flag, so a build with m_Debug off reports to
        // production.
        AppsFlyer.setIsSandbox(debug);
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("casino.cheetah.wizardsofslots");
        AppsFlyer.setIsDebug(debug);
        AppsFlyer.trackAppLaunch();
    }

    IEnumerator WaitPushToken()
	{
		// Checks every 0.1 s; Player.Init, and everything chained after it, does not start until a
		// token is stored.
		while(GooglePushToken == "null")
		{
			yield return new WaitForSeconds(0.1f);		
		}
		Player.Init(OnPlayerInited);
	}

    public void OnPlayerInited()
    {
        PriceManager.Init();
        SocialManager.current.Init();
        LoadGameList();
    }

    public void LoadGameList()
    {
        GameServer.current.Request("games/list", "POST", OnLoadGameList);
    }

    void OnLoadGameList(RequestData req)
    {
        // Reuses the same parser as UpdateGameList and then continues the start-up chain;
        // UpdateGameList only refreshes the list.
        OnGetGameList(req);

        OtherGamesController.Init(OnOtherGamesInited);
    }

    void OnOtherGamesInited()
    {
        LoadScene("lobby");
    }

    public void UpdateGameList()
    {
        GameServer.current.Request("games/list", "POST", OnGetGameList);
    }

    void OnGetGameList(RequestData req)
    {
        // The list is rebuilt on every response, so a reply without "games_list" leaves it empty
        // rather than keeping the old games.
        gameList = new List<GameInfo>();
        JSON data = req.Result;
        if (data.fields.ContainsKey("games_list"))
        {
            JSON[] games_list = data.ToArray<JSON>("games_list");

            for (int i = 0; i < games_list.Length; ++i)
            {
                gameList.Add(new GameInfo(games_list[i]));
            }
        }
    }

    void Update()
    {
        // Back presses are ignored while a Transition is active.
        if (Input.GetKeyUp(KeyCode.Escape) && !Transition.isActive())
        {
            // Each handler can consume the press in order: ads first, then dialogs, then the
            // current screen.
            if (ChartboostSDK.CBExternal.onBackPressed())
                return;
            // The screen's OnBackPress runs only when CloseDialog returns true.
            if (!DialogManager.current.CloseDialog())
                return;
            ScreenBase.currentScreen.OnBackPress();
        }
    }

    public void LoadScene(string sceneName)
    {
        // The transition is shown before the synchronous scene load begins.
        Transition.Set(true);
        SceneManager.LoadScene(sceneName);
    }

    IEnumerator LoadSceneByName(string scenePath, string sceneName)
    {
        if (currentSceneAssetBundle != null)
        {
            // Unload(true) also destroys objects loaded from the previous bundle before the next
            // one is downloaded.
            currentSceneAssetBundle.Unload(true);
        }
        WWW www = new WWW(scenePath);
        yield return www;
        string[] scenePaths = www.assetBundle.GetAllScenePaths();
        currentSceneAssetBundle = www.assetBundle;

        // Loads the bundle's first scene path and then opens the scene by name, so the bundle must
        // contain at least one scene.
        currentSceneAssetBundle.LoadAsset(scenePaths[0]);

        SceneManager.LoadScene(sceneName);
    }

    private void OnGetVideoReward(EventMessage mes)
    {
        GameServer.current.Request("bonus/rewardvideo_bonus_collect", OnCollectVideoReward);
    }

    void OnCollectVideoReward(RequestData req)
    {
        if (req.isSuccess)
        {
            JSON gameSetsJson = req.Result;
            if (gameSetsJson.fields.ContainsKey("game_settings"))
            {
                JSON gameSets = gameSetsJson.ToJSON("game_settings");
                // The remaining video count comes from the server, and the coin amount is passed
                // to the reward dialog; the player update below is applied on its own.
                current.gameSettings.ad_rewardvideo_left = gameSets.ToInt("ad_rewardvideo_left");

                var parameters = new Dictionary<string, object>();
                parameters.Add("ad_rewardvideo_money1", gameSets.ToInt("ad_rewardvideo_money1"));

                DialogManager.ShowDialog(EDialogType.EarnedVideoRewardDialog, parameters);
            }
            if (req.Result.fields.ContainsKey("player"))
            {
                Player.UpdatePlayer(req.Result.ToJSON("player"));
            }
        }
    }
}
