/*
 * Wraps the Facebook SDK for start-up, read-permission login, a separate publish-permission login,
 * logout and posting a shared story. Init and login outcomes go out as EventAggregator events.
 * After the first successful login on a device, the access token and user id are sent once to the
 * game server's facebook/attach endpoint. A share click stores its MessageShare in currentShare.
 * If publish permission is not yet known, a publish login runs first and its callback then
 * finishes the share. havePublishPermissions is set by the permission check after a normal login,
 * or by the publish login.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the instance that wakes last replaces any earlier one.
    /// </summary>
    public static FacebookManager current;

    void Awake()
    {
        current = this;
    }

    public void CallFBInit()
    {
        // OnInitComplete raises SlotEventFBInited, which tells listeners when init has finished.
        FB.Init(OnInitComplete, OnHideUnity, null);
    }

    void OnInitComplete()
    {
        EventAggregator.CallEvent(ESlotEvent.SlotEventFBInited, null);
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (Game.debug) Debug.Log("Is game showing? " + isGameShown);
    }

    public void CallFBLogin()
    {
        // Only read permissions are asked for here; publish_actions has its own login request in
        // CallFBLoginForPublish.
        FB.Login("public_profile,email,user_friends", this.LoginCallback);
    }

    private void CallFBLoginForPublish()
    {
        FB.Login("publish_actions", this.PublishLoginCallback);
    }

    private void LoginCallback(FBResult result)
    {
        // An error is only logged and raises no event, so listeners hear about cancellation but
        // not about errors.
        if (result.Error != null)
        {
            UnityEngine.Debug.LogWarning("Error Response:\n" + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventFBLoginFiled, null);
            UnityEngine.Debug.LogWarning("Login cancelled by Player");
        }
        else
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventFBLoggedIn, null);
            CheckPublishPermissions();
            // The key is written before the attach request is sent, so later logins on this device
            // skip the attach.
            if (!PlayerPrefs.HasKey("FB_INITED"))
            {
                PlayerPrefs.SetString("FB_INITED", FB.AccessToken);
                PlayerPrefs.Save();
                var parameters = new Dictionary<string, object>();
                parameters.Add("access_token", FB.AccessToken);
                parameters.Add("fb_user_id", FB.UserId);
                GameServer.current.Request("facebook/attach", "POST", parameters, null);
            }
            UnityEngine.Debug.LogWarning("Login was successful!");
        }
    }

    private void CheckPublishPermissions()
    {
        FB.API("me/permissions/publish_actions", HttpMethod.POST, CheckPublishLoginCallback);
    }

    private void CheckPublishLoginCallback(FBResult result)
    {
        if (result.Error != null)
        {
            UnityEngine.Debug.LogWarning("Error Response:\n" + result.Error);
        }
        else if (FB.IsLoggedIn)
        {
            UnityEngine.Debug.LogWarning(result.Text);
            // Permission is judged by whether the response text contains "granted", so any other
            // reply counts as not granted.
            havePublishPermissions = result.Text.Contains("granted");
        }
    }

    private void PublishLoginCallback(FBResult result)
    {
        if (result.Error != null)
        {
            UnityEngine.Debug.LogWarning("Error Response:\n" + result.Error);
        }
        else if (FB.IsLoggedIn)
        {
            havePublishPermissions = true;
            // CallFBLoginForPublish is only reached from OnShareClick, so a pending share is
            // normally waiting here to be posted.
            if (currentShare != null)
            {
                Share();
            }
        }
    }

    public void CallFBLogout()
    {
        FB.Logout();
    }

    bool havePublishPermissions = false;

    MessageShare currentShare;

    public void OnShareClick(EventMessage mes)
    {
        // The cast throws if the event message is not a MessageShare.
        currentShare = (MessageShare)mes;
        if (havePublishPermissions)
        {
            Share();
        }
        else
        {
            CallFBLoginForPublish();
        }
    }

    private void Share()
    {
        // Builds an Open Graph object from the pending share and sends its serialized text as the
        // "level" parameter of the custom action post.
        JSON json = new JSON();
        json.fields.Add("og:url", "https://www.facebook.com/games/wizardsofslots");
        json.fields.Add("og:title", currentShare.title);
        json.fields.Add("og:type", "wizardsofslots:level");
        json.fields.Add("og:image", currentShare.imageUrl);
        json.fields.Add("og:description", currentShare.message);
        json.fields.Add("fb:app_id", "YOUR_FACEBOOK_APP_ID");

        var parameters = new Dictionary<string, string>();
        parameters.Add("level", json.serialized);
        Debug.LogWarning(json.serialized);
        parameters.Add("fb:explicitly_shared", "true");
        FB.API("me/wizardsofslots:riched", HttpMethod.POST, ShareCallback, parameters);
    }

    void ShareCallback(FBResult result)
    {
        if (result.Error != null)
        {
            UnityEngine.Debug.LogWarning("Error Response:\n" + result.Error);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Ok Response:\n" + result.Text);
        }
    }


}
