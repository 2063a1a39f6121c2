using System.Linq;
using com.amazon.device.iap.cpt;
using GameServerStandIn;
using GoogleMobileAds.Api;
using OnePF;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	[Fact]
	public void TheCoinShopBuysThroughGooglePlayAndThePlayerGetsTheServersCoins()
	{
		ToLobby("shop_google");
		int purchased = 0;
		// The purchase event is counted so the test can wait for the whole purchase to finish.
		EventAggregator.AddListener(ESlotEvent.SlotEventOnPurchaseEvent, m => purchased++);
		BuyDialog shop = (BuyDialog)PriceManager.OpenShopDialog(EBuyDialogType.coins);
		BuyLineDialog[] rows = shop.grid.GetComponentsInChildren<BuyLineDialog>();
		Assert.Equal("Buy coins", shop.headerTextLocale.GetComponent<UILabel>().text);
		Assert.Equal(new[] { "$0.99", "$4.99" }, rows.Select(r => r.costText.text));
		Assert.Equal("Most popular", rows[1].textLocale.GetComponent<UILabel>().text);
		// The shop asks for the prices again; the rows show the fresh ones.
		EngineHost.RunFor(1f);
		// Row 1 now shows the refreshed store price and a total of 7000.
		Assert.Equal(new[] { "$3.99", "7000" }, new[] { rows[1].costText.text, rows[1].totalText.text });

		OpenIAB.PayPurchases = true;
		rows[1].OnBuyClick();
		Assert.True(EngineHost.RunUntil(() => purchased == 1));
		RecordedRequest process = server.Requests.Single(r => r.Path == "payments/google_process");
		Assert.Contains("coins_2", process.Body);
		// The store holds no owned items afterwards, so the purchase was consumed.
		Assert.Empty(OpenIAB.Owned);
		// The money is the server's figure, 11000, not 5000 plus the row's 7000.
		Assert.Equal(11000, Player.current.money1);
	}

	[Fact]
	public void OnAmazonAPaidPurchaseIsFulfilledAndSentWithTheUsersReceipt()
	{
		Start();
		// The platform is switched after Start but before the lobby has run, so the game is on
		// Amazon from its first frame.
		Game.current.gamePlatform = EGamePlatform.Amazon;
		Assert.True(EngineHost.RunUntil(LobbyShown));
		AmazonIapV2Impl.PayPurchases = true;
		PriceManager.Buy("gems_2");
		Assert.True(EngineHost.RunUntil(() => Player.current.money1 == 11000));
		string body = server.Requests.Single(r => r.Path == "payments/amazon_process").Body;
		Assert.Contains("amzn-user-1", body);
		Assert.Contains("amzn-receipt-gems_2-", body);
		// Exactly one fulfillment is reported, as FULFILLED, and nothing is left unfulfilled.
		Assert.Equal("FULFILLED", AmazonIapV2Impl.Fulfillments.Single().FulfillmentResult);
		Assert.Empty(AmazonIapV2Impl.Unfulfilled);
	}

	[Theory]
	[InlineData(EGamePlatform.Android)]
	[InlineData(EGamePlatform.Amazon)]
	public void AnUnpaidPurchaseUnlocksTheScreenAndChangesNothing(EGamePlatform platform)
	{
		Start();
		Game.current.gamePlatform = platform;
		Assert.True(EngineHost.RunUntil(LobbyShown));
		PriceManager.Buy("coins_1");
		EngineHost.RunFor(1f);
		// Without PayPurchases the screen lock ends, money stays 5000, and no payment path other
		// than the price list is requested.
		Assert.False(Transition.isActive());
		Assert.Equal(5000, Player.current.money1);
		Assert.DoesNotContain(Paths, p => p.StartsWith("payments/") && p != "payments/list");
	}

	[Fact]
	public void EveryPurchaseKeptFromBeforeIsSettledWithTheServer()
	{
		// The store no longer holds them, so each consume fails and the queue must go on.
		Start();
		// The saved purchases are put in after Start but before the first frame, so the boot finds
		// both of them.
		PlayerPrefs.SetString("OLD_PURCHASES", "{\"list\": [{\"sku\": \"coins_1\", \"token\": \"t1\", \"purchase\": \"old-1\", \"sig\": \"s1\"},"
			+ " {\"sku\": \"gems_1\", \"token\": \"t2\", \"purchase\": \"old-2\", \"sig\": \"s2\"}]}");
		Assert.True(EngineHost.RunUntil(LobbyShown));
		Assert.True(EngineHost.RunUntil(() => Paths.Count(p => p == "payments/google_process") == 2, 5f));
		Assert.Contains("old-1", server.Requests.First(r => r.Path == "payments/google_process").Body);
		// They are settled in saved order: the first request carries old-1 and the last carries
		// s2.
		Assert.Contains("s2", server.Requests.Last(r => r.Path == "payments/google_process").Body);
		Assert.Equal(11000, Player.current.money1);
		// The key is removed once both are settled.
		Assert.False(PlayerPrefs.HasKey("OLD_PURCHASES"));
	}

	[Fact]
	public void TheAdMobBannerShows()
	{
		ToLobby();
		// Banners left from the boot are cleared, so exactly one banner from ShowBanner is
		// counted.
		BannerView.OnScreen.Clear();
		LobbyScreen.current.ShowBanner();
		EngineHost.RunFor(0.5f);
		Assert.Single(BannerView.OnScreen);
	}

	[Fact]
	public void TheExtraShopShowsCountsAndFirstPricesAndBuysAWild()
	{
		ToSlot("shop_extra");
		Click(Object.FindObjectsOfType<ExtraSymbolsControl>().Single(), "AddButton");
		ExtraShopDialog closed = Dialog<ExtraShopDialog>();
		// The first dialog is closed but still referenced, to check later that it keeps its old
		// count.
		closed.HideDialog();
		EngineHost.RunFor(1f);
		Click(Object.FindObjectsOfType<ExtraSymbolsControl>().Single(), "AddButton");
		ExtraShopDialog shop = Dialog<ExtraShopDialog>();
		// With the shop_extra data the counts are 2 scatter, 1 wild and 0 bonus.
		Assert.Equal(new[] { "2", "1", "0" }, new[] { shop.scatterCountText.text, shop.wildCountText.text, shop.bonusCountText.text });
		Assert.Equal("$0.99", shop.wildCostText.text);
		OpenIAB.PayPurchases = true;
		shop.OnWildBuyClick();
		// A paid wild raises the open dialog's count from 1 to 6, while the closed dialog still
		// shows 1.
		Assert.True(EngineHost.RunUntil(() => shop.wildCountText.text == "6", 5f));
		Assert.Equal("1", closed.wildCountText.text);
		Assert.Contains("wild_1", server.Requests.Single(r => r.Path == "payments/google_process").Body);
	}

	[Fact]
	public void APromotionInASpinShowsTheShopAndTheSpinGoesOnWhenItCloses()
	{
		ToSlot("shop_promotion");
		Spin();
		Assert.True(EngineHost.RunUntil(() => Dialog<BuyDialog>() != null, 5f));
		BuyDialog shop = Dialog<BuyDialog>();
		Assert.Equal("Buy gems", shop.headerTextLocale.GetComponent<UILabel>().text);
		EngineHost.RunFor(2f);
		// Two seconds on, the event queue is still paused behind the shop; closing the shop lets
		// the spin finish.
		Assert.True(EventAggregator.current.queueIsPaused);
		shop.OnCloseClick();
		Assert.True(EngineHost.RunUntil(SpinDone, 5f));
	}

	[Fact]
	public void AdsInSpinRepliesPlayAdMobThenAdColonyAndTheSpinGoesOn()
	{
		ToSlot("shop_ads");
		// AdMob's shown count is taken as a baseline; the first spin adds one AdMob interstitial
		// and no own dialog.
		int shown = InterstitialAd.ShownCount;
		Spin();
		Assert.True(EngineHost.RunUntil(SpinDone, 5f));
		Assert.Equal(shown + 1, InterstitialAd.ShownCount);
		Assert.Null(Dialog<SeldatraInterstitialDialog>());

		Spin();
		Assert.True(EngineHost.RunUntil(SpinDone, 5f));
		// The second spin plays the AdColony interstitial zone, and a reward video is then
		// available.
		Assert.Equal(new[] { "adcolony-zone-int" }, AdColony.Played);
		Assert.True(AdsController.current.VideoRewardAvailable());
	}

	/// <summary>A spin without an AdMob ad: the own interstitial, loaded and on show.</summary>
	SeldatraInterstitialDialog OwnInterstitial()
	{
		ToSlot("shop_ads");
		Game.current.AdMobInterstitialID = "";
		Spin();
		Assert.True(EngineHost.RunUntil(() => Dialog<SeldatraInterstitialDialog>() != null, 5f));
		SeldatraInterstitialDialog ad = Dialog<SeldatraInterstitialDialog>();
		// The test waits for the banner texture, then a further second, before the dialog is
		// handed back.
		Assert.True(EngineHost.RunUntil(() => ad.interstitial_texture.mainTexture != null, 5f));
		EngineHost.RunFor(1f);
		return ad;
	}

	[Fact]
	public void WithoutAnAdMobAdTheOwnInterstitialShowsADirectBannerThatLeadsToTheStore()
	{
		SeldatraInterstitialDialog ad = OwnInterstitial();
		Assert.Equal(32, ad.interstitial_texture.mainTexture.width);
		// The event queue stays paused while the own interstitial is on screen.
		Assert.True(EventAggregator.current.queueIsPaused);
		ad.OnClickDelegate();
		// The click opens the banner's store link, and the spin then finishes.
		Assert.Equal(new[] { "market://details?id=com.example.mahjong" }, EngineHost.OpenedUrls);
		Assert.True(EngineHost.RunUntil(SpinDone, 5f));
	}

	[Fact]
	public void TheBackKeyClosesTheOwnInterstitialAndReportsItClosed()
	{
		OwnInterstitial();
		int closed = 0;
		// The close callback is static, so it is cleared after the check to keep it out of later
		// tests.
		SeldatraInterstitialDialog.onInterstitialClosed = () => closed++;
		EngineHost.PressKey(KeyCode.Escape);
		Assert.True(EngineHost.RunUntil(SpinDone, 5f));
		SeldatraInterstitialDialog.onInterstitialClosed = null;
		Assert.Equal(1, closed);
		// The back key closes the ad once and opens no link.
		Assert.Empty(EngineHost.OpenedUrls);
	}
}
