/*
 * Lobby screen controller. OnAwake publishes the instance in current, starts a once-a-second poll
 * that enables the free-coins button, and subscribes to social profile changes. Start fills the
 * game selector from Game.current.gameList, requests bonus info and sets the social login buttons.
 * Buttons hand work off to scene loading, dialogs or EventAggregator events.
 */
using UnityEngine;
using Facebook.MiniJSON;
using Soomla.Profile;
using System.Collections;
using System.Collections.Generic;

public class LobbyScreen : ScreenBase 
{
    public static LobbyScreen current;		

	[Space(10)]
	public UIButton buttonFreeCoins;
	[Space(10)]
	public UIButton buttonFB;
	public UIButton buttonGP;

    public Sprite lockSprite;
    public Sprite loadSprite;
    public Sprite bgProgressSprite;
    public Sprite progressSprite;

    string platform = "admob";

	
	public override void OnAwake()
	{
		current = this;
		// Runs for as long as gameObject exists.
		StartCoroutine(CheckVideoRewardAvailable());

		EventAggregator.AddListener(ESlotEvent.SlotEventSocialProfileChanged, OnSocialProfileChanged);
	}

	void OnDestroy()
	{
		// Must match the listener added in OnAwake, so a destroyed screen is not called back.
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSocialProfileChanged, OnSocialProfileChanged);
	}
	
	public void UpdateBonusInfo()
	{
		GameServer.current.Request("bonus/info", "POST", OnGetBonusInfo);
	}
	
	void OnGetBonusInfo(RequestData req)
	{
		if (req.isSuccess)
		{
			// Listeners get the bonus result only on success; the transition is cleared either
			// way.
			EventAggregator.CallEvent(ESlotEvent.SlotEventOnGetBonusInfo, new MessageBonusInfo(req.Result));
		}
		
		Transition.Set(false);
	}

	void OnSocialProfileChanged(EventMessage mes)
	{
		Provider provider = SocialManager.current.GetCurrentProvider();
		// The login buttons show only while no social provider is signed in.
		buttonFB.gameObject.SetActive(provider == null);
		buttonGP.gameObject.SetActive(provider == null);
        // Keeps re-reading the provider every second for the life of the object; the inner count
        // of five only groups the waits, and the outer loop never ends on its own.
        StartCoroutine(WaitAndCheck());
	}

    private IEnumerator WaitAndCheck()
    {
        while (gameObject)
        {
            int i = 0;
            while (i < 5)
            {
                yield return new WaitForSeconds(1);
                Provider provider = SocialManager.current.GetCurrentProvider();
                buttonFB.gameObject.SetActive(provider == null);
                buttonGP.gameObject.SetActive(provider == null);
                i++;
            }
        }
    }
	
	void Start()
	{
        // Empty entries are removed before the list is filled.
        LobbyGameSelector.instance.RemoveEmptyItems();
        LobbyGameSelector.instance.InitItems(Game.current.gameList, 0);

		UpdateBonusInfo();
        // Null is accepted because the handler ignores its message.
        OnSocialProfileChanged(null);
    }
	
	
	
	void UpdateGames()
	{		 
    }
	
	
	
	// BUTTONS -->
	public override void OnBackPress()	{ Application.Quit(); }
	
	// Trophies
	public void OnTrophiesClick()		
	{ 
		Game.current.LoadScene("museum"); 
	}

    // Map
    public void OnMapClick()
    {
        DialogManager.ShowDialog(EDialogType.MapDialog);
    }

    // FB
    public void OnFBShareClick()		
	{
		EventAggregator.CallEvent(ESlotEvent.SlotEventSocialLogin, new MessageSocial(Provider.FACEBOOK));
	}
	
	// GP
	public void OnGPShareClick()		
	{
		EventAggregator.CallEvent(ESlotEvent.SlotEventSocialLogin, new MessageSocial(Provider.GOOGLE));
	}

	private IEnumerator CheckVideoRewardAvailable()
	{
		while (gameObject)
		{
			buttonFreeCoins.isEnabled = AdsController.current.VideoRewardAvailable() && Game.current.gameSettings.ad_rewardvideo_left > 0; 
			yield return new WaitForSeconds(1);
		}
	}

	public void OnFreeCoinsClick()
	{
		// Same condition as the poll, checked again at click time since either value can change
		// within the one-second interval.
		if (AdsController.current.VideoRewardAvailable() && Game.current.gameSettings.ad_rewardvideo_left > 0)
		{
			EventAggregator.CallEvent(ESlotEvent.ShowAds, new MessageShowAds(EAdsType.rewardvideo_interstitial));
		}
	}

    #region TEST BLOCK

    /// <summary>
    /// These call AdsController directly with the platform field instead of going through the
    /// ShowAds event.
    /// </summary>
    public void ShowReward() { AdsController.current.ShowSingle(platform, EAdsType.rewardvideo_interstitial); }

    public void ShowBanner() { AdsController.current.ShowSingle(platform, EAdsType.banner); }

    public void ShowStatic() { AdsController.current.ShowSingle(platform, EAdsType.static_interstitial); }

    public void ShowVideo() { AdsController.current.ShowSingle(platform, EAdsType.video_interstitial); }

    #endregion
}
