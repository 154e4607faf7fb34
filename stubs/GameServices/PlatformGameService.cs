// Stand-in for the platform game service (sign-in, leaderboard and achievement screens): sign-in
// answers when the network is reachable; the achievement list loads at once; the screens show nothing
// and are only counted.
using System;
using UnityEngine;

namespace GameServices
{
    public static class PlatformGameService
    {
        public static int ScreensOpened { get; private set; }

        public static void SignIn(Action<bool> onResult)
        {
            Device.Later.Run(1, () => onResult(Application.internetReachability != NetworkReachability.NotReachable));
        }

        public static void LoadAchievements()
        {
        }

        public static void ShowLeaderboardUI()
        {
            ScreensOpened++;
        }

        public static void ShowAchievementsUI()
        {
            ScreensOpened++;
        }
    }
}
