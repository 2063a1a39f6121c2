// Stand-in for the Soomla Profile SDK (Soomla.Profile): providers, sign-in and sign-out with their events.
using System;
using System.Collections.Generic;

namespace Soomla.Profile
{
    public class Provider
    {
        public static readonly Provider FACEBOOK = new Provider("facebook");
        public static readonly Provider GOOGLE = new Provider("google");

        readonly string name;
        Provider(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public class UserProfile
    {
        public Provider Provider;
    }

    public static class ProfileEvents
    {
        public static Action<UserProfile, bool, string> OnLoginFinished = delegate { };
        public static Action<Provider> OnLogoutFinished = delegate { };
    }

    public static class SoomlaProfile
    {
        static bool initialized;
        static readonly Dictionary<Provider, UserProfile> profiles = new Dictionary<Provider, UserProfile>();

        public static void Initialize() { initialized = true; }

        /// <summary>Signs in at once: the profile is stored and OnLoginFinished raised (nothing before Initialize).</summary>
        public static void Login(Provider provider, string payload = "")
        {
            if (!initialized) return;
            var profile = new UserProfile { Provider = provider };
            profiles[provider] = profile;
            // The second argument is the auto-login flag, which is always false here; in the real
            // SDK a login completes later through the provider, so its handlers do not run inside
            // Login as they do here.
            ProfileEvents.OnLoginFinished(profile, false, payload);
        }

        public static void Logout(Provider provider)
        {
            if (provider != null && profiles.Remove(provider)) ProfileEvents.OnLogoutFinished(provider);
        }

        public static bool IsLoggedIn(Provider provider)
        {
            return provider != null && profiles.ContainsKey(provider);
        }

        /// <summary>For tests: not initialised, nobody signed in, no event handlers.</summary>
        public static void ResetStandIn()
        {
            initialized = false;
            profiles.Clear();
            ProfileEvents.OnLoginFinished = delegate { };
            ProfileEvents.OnLogoutFinished = delegate { };
        }
    }
}
