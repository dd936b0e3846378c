// Stands in for the games-services plug-in: the platform is the engine's local Social (sign-in succeeds, reports kept, screens print them).
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration()
        {
        }

        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        /// <summary>
        /// The configuration is ignored, unlike the plug-in, which builds its client from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled)
                Debug.Log("Play Games: activated");
            return Instance;
        }

        public void ShowLeaderboardUI()
        {
            Social.ShowLeaderboardUI();
        }
    }
}
