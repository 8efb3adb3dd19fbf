// Stands in for Google Play Games sign-in (CodeWriter.Social.GooglePlay): signs in one local player and gives a token for it.
using System;
using CodeWriter.Async;
using UnityEngine;

namespace CodeWriter.Social.GooglePlay
{
    public class GooglePlaySocialSettings : ScriptableObject
    {
    }

    public class GooglePlaySocialManager : ISocialManager
    {
        const string PlayerKey = "GooglePlay.localPlayer";
        const string SignedOutKey = "GooglePlay.signedOut";

        public GooglePlaySocialManager(GooglePlaySocialSettings settings)
        {
        }

        public bool isAuthenticated { get; private set; }

        public Future Authenticate(bool silent)
        {
            return Future.Run(() => {
                if (silent && PlayerPrefs.GetInt(SignedOutKey, 0) != 0)
                    throw new SocialException(SocialErrorCode.Cancelled, "Silent sign-in: the player signed out");
                // This stub's player is a random per-device id; a Google Play player follows the
                // account.
                if (!PlayerPrefs.HasKey(PlayerKey))
                    PlayerPrefs.SetString(PlayerKey, Guid.NewGuid().ToString("N"));
                PlayerPrefs.SetInt(SignedOutKey, 0);
                isAuthenticated = true;
            });
        }

        public Future<string> GetToken()
        {
            return Future.Run(() => {
                if (!isAuthenticated)
                    throw new SocialException(SocialErrorCode.Internal, "Not signed in");
                return Future.Value("local-" + PlayerPrefs.GetString(PlayerKey, ""));
            });
        }

        public Future LogOut()
        {
            return Future.Run(() => {
                isAuthenticated = false;
                PlayerPrefs.SetInt(SignedOutKey, 1);
            });
        }
    }
}
