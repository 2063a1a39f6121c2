/*
 * Login, logout and share requests arrive as slot events and go out to FacebookManager or
 * SoomlaProfile; the answers come back on FacebookManager's events and on Soomla's ProfileEvents,
 * and both paths end in SetProvider, the only place currentProvider changes. Init starts both
 * SDKs, and the Facebook init answer can restore a provider from an earlier session. Listeners are
 * added in Start, so events raised before this object's first frame are not heard.
 */
using UnityEngine;
using Soomla.Profile;

/// <summary>
/// Keeps the social provider the player is signed in with: Facebook through FacebookManager, the
/// others through Soomla. Each change of provider raises SlotEventSocialProfileChanged.
/// </summary>
public class SocialManager : MonoBehaviour
{
    public static SocialManager current;

    Provider currentProvider;

    void Awake()
    {
        current = this;
        // The signed-in provider is read in every scene.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        EventAggregator.AddListener(ESlotEvent.SlotEventSocialLogin, OnSocialLogin);
        EventAggregator.AddListener(ESlotEvent.SlotEventSocialLogout, OnSocialLogout);
        EventAggregator.AddListener(ESlotEvent.SlotEventSocialShare, OnSocialShare);
        EventAggregator.AddListener(ESlotEvent.SlotEventFBInited, OnFBInited);
        EventAggregator.AddListener(ESlotEvent.SlotEventFBLoggedIn, OnFBLoggedIn);
        EventAggregator.AddListener(ESlotEvent.SlotEventFBLoginFiled, OnFBLoginFailed);
        ProfileEvents.OnLoginFinished += OnLoginFinished;
        ProfileEvents.OnLogoutFinished += OnLogoutFinished;
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSocialLogin, OnSocialLogin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSocialLogout, OnSocialLogout);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSocialShare, OnSocialShare);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFBInited, OnFBInited);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFBLoggedIn, OnFBLoggedIn);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFBLoginFiled, OnFBLoginFailed);
        ProfileEvents.OnLoginFinished -= OnLoginFinished;
        ProfileEvents.OnLogoutFinished -= OnLogoutFinished;
    }

    public void Init()
    {
        SoomlaProfile.Initialize();
        FacebookManager.current.CallFBInit();
    }

    /// <summary>
    /// null while nobody is signed in.
    /// </summary>
    public Provider GetCurrentProvider()
    {
        return currentProvider;
    }

    void SetProvider(Provider provider)
    {
        // Repeated logins with the same provider, or a logout while none is set, raise no event.
        if (currentProvider == provider)
            return;
        currentProvider = provider;
        EventAggregator.CallEvent(ESlotEvent.SlotEventSocialProfileChanged, null);
    }

    void OnSocialLogin(EventMessage mes)
    {
        Provider provider = ((MessageSocial)mes).provider;
        // The Facebook login does not set the provider here; that happens later when
        // FacebookManager raises SlotEventFBLoggedIn.
        if (provider == Provider.FACEBOOK)
            FacebookManager.current.CallFBLogin();
        else
            SoomlaProfile.Login(provider);
    }

    void OnSocialLogout(EventMessage mes)
    {
        Provider provider = ((MessageSocial)mes).provider;
        if (provider == Provider.FACEBOOK)
        {
            FacebookManager.current.CallFBLogout();
            // A Facebook logout clears the provider at once, without waiting for an answer; other
            // providers are cleared only when Soomla reports the logout in OnLogoutFinished.
            SetProvider(null);
        }
        else
        {
            SoomlaProfile.Logout(provider);
        }
    }

    void OnSocialShare(EventMessage mes)
    {
        // Sharing only goes out while Facebook is the current provider; with any other provider,
        // or none, the request does nothing.
        if (currentProvider == Provider.FACEBOOK)
            FacebookManager.current.OnShareClick(mes);
    }

    void OnFBInited(EventMessage mes)
    {
        if (FB.IsLoggedIn)
            SetProvider(Provider.FACEBOOK);
    }

    void OnFBLoggedIn(EventMessage mes)
    {
        SetProvider(Provider.FACEBOOK);
    }

    void OnFBLoginFailed(EventMessage mes)
    {
        // A failed Facebook login clears the provider only if Facebook was the current one, so a
        // provider signed in through Soomla is kept.
        if (currentProvider == Provider.FACEBOOK)
            SetProvider(null);
    }

    void OnLoginFinished(UserProfile profile, bool autoLogin, string payload)
    {
        SetProvider(profile.Provider);
    }

    void OnLogoutFinished(Provider provider)
    {
        // A logout of a provider other than the current one leaves currentProvider as it is.
        if (provider == currentProvider)
            SetProvider(null);
    }
}
