/*
 * Tests the social sign-in through SocialManager and the Facebook and Google providers: the lobby
 * buttons, menu log-out, the server attach and level-up sharing. LogOutFromTheMenu opens the lobby
 * menu and reads the log-out label before clicking it, so the provider's name can be checked while
 * still signed in. LevelUp opens LevelUpDialog with a fixed level-up message, sets its share
 * toggle by sending it a click and collects, which lets the tests count FB.ApiCalls and check
 * permissions after each level-up.
 */
using System.Collections.Generic;
using System.Linq;
using Soomla.Profile;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	[Fact]
	public void SignInHidesTheLobbysButtonsAndTheMenusLogOutBringsThemBack()
	{
		ToLobby();
		LobbyScreen lobby = LobbyScreen.current;
		lobby.OnFBShareClick();
		EngineHost.RunFor(0.5f);
		// Signing in sets the current provider and hides both sign-in buttons.
		Assert.Same(Provider.FACEBOOK, SocialManager.current.GetCurrentProvider());
		Assert.False(lobby.buttonFB.gameObject.activeSelf || lobby.buttonGP.gameObject.activeSelf);
		// The first sign-in posts facebook/attach with the token it received.
		Assert.Contains("fb-token-1", server.Requests.Single(r => r.Path == "facebook/attach").Body);
		Assert.Equal("facebook / Log Out", LogOutFromTheMenu());
		// Logging out signs Facebook out and brings both lobby buttons back.
		Assert.False(FB.IsLoggedIn);
		Assert.True(lobby.buttonFB.gameObject.activeSelf && lobby.buttonGP.gameObject.activeSelf);

		lobby.OnGPShareClick();
		EngineHost.RunFor(0.5f);
		Assert.Same(Provider.GOOGLE, SocialManager.current.GetCurrentProvider());
		Assert.False(lobby.buttonFB.gameObject.activeSelf || lobby.buttonGP.gameObject.activeSelf);
		Assert.Equal("google / Log Out", LogOutFromTheMenu());
		Assert.False(SoomlaProfile.IsLoggedIn(Provider.GOOGLE));
		// After the Google log-out no provider is current.
		Assert.Null(SocialManager.current.GetCurrentProvider());
		Assert.True(lobby.buttonFB.gameObject.activeSelf && lobby.buttonGP.gameObject.activeSelf);
	}

	[Fact]
	public void ASecondFacebookSignInPostsNoSecondAttach()
	{
		ToLobby();
		LobbyScreen.current.OnFBShareClick();
		EngineHost.RunFor(0.5f);
		LogOutFromTheMenu();
		LobbyScreen.current.OnFBShareClick();
		EngineHost.RunFor(0.5f);
		// The second sign-in gets a new token but does not post facebook/attach again.
		Assert.Equal("fb-token-2", FB.AccessToken);
		Assert.Single(Paths, p => p == "facebook/attach");
	}

	[Fact]
	public void ALevelUpWithTheToggleOnAsksForThePublishPermissionThenShares()
	{
		ToLobby("social_levelup");
		LobbyScreen.current.OnFBShareClick();
		EngineHost.RunFor(0.5f);
		// Signing in does not ask for publish_actions; the permission is requested only when a
		// level-up is shared.
		Assert.DoesNotContain("publish_actions", FB.Permissions);
		LevelUp(true);
		Assert.Contains("publish_actions", FB.Permissions);
		FB.ApiCall share = FB.ApiCalls.Last();
		Assert.Equal(HttpMethod.POST, share.Method);
		// The shared post's level field contains the level and the amount from the message.
		Assert.Contains("I reached level 7 and won 2000 coins!", share.FormData["level"]);
		Assert.Equal("true", share.FormData["fb:explicitly_shared"]);
	}

	[Fact]
	public void WithThePermissionASharePostsAtOnceAndWithTheToggleOffNothingIsPosted()
	{
		ToLobby("social_levelup");
		LobbyScreen.current.OnFBShareClick();
		EngineHost.RunFor(0.5f);
		LevelUp(true);
		string token = FB.AccessToken;
		int calls = FB.ApiCalls.Count;
		LevelUp(true);
		Assert.Equal(token, FB.AccessToken);
		// Once the permission is held, a share reuses the same token and makes exactly one more
		// API call.
		Assert.Equal(calls + 1, FB.ApiCalls.Count);
		LevelUp(false);
		// With the toggle off, a level-up makes no API call.
		Assert.Equal(calls + 1, FB.ApiCalls.Count);
	}

	/// <summary>Opens the menu in the lobby, clicks its log-out button; returns that button's label.</summary>
	static string LogOutFromTheMenu()
	{
		MenuDialog menu = (MenuDialog)DialogManager.ShowDialog(EDialogType.MenuDialog, new Dictionary<string, object> { { "location", "lobby" } });
		string label = menu.buttonLogout.GetComponentInChildren<UILabel>().text;
		menu.OnLogoutClick();
		EngineHost.RunFor(1f);
		return label;
	}

	/// <summary>Opens LevelUpDialog as the slot does, sets its share toggle by a click, collects.</summary>
	static void LevelUp(bool share)
	{
		var message = new MessageLevelUpWindow(new JSON("{\"options\":{\"level\":7,\"amount\":2000,\"max_level_bet\":50,\"max_level_lines\":20}}"));
		LevelUpDialog dialog = (LevelUpDialog)DialogManager.ShowDialog(EDialogType.LevelUpDialog, new Dictionary<string, object> { { "message", message } });
		// One step lets the dialog set its toggle before its value is read.
		EngineHost.Step();
		if (dialog.toggleSocial.value != share)
			dialog.toggleSocial.gameObject.SendMessage("OnClick");
		dialog.OnCollectClick();
		Assert.True(EngineHost.RunUntil(() => Dialog<LevelUpDialog>() == null));
	}
}
