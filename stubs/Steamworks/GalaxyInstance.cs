// Stand-in for the GOG Galaxy SDK (Galaxy.Api.GalaxyInstance). Galaxy is a sign-in platform that
// is never initialised here: asking for any of its interfaces raises GalaxyInstance.Error, which the
// game catches and logs, taking its path for no platform. Written from the game's callers.
using System;

namespace Galaxy.Api
{
    public static class GalaxyInstance
    {
        public class Error : Exception
        {
            public Error(string message) : base(message) { }
        }

        public interface IStats
        {
            void SetAchievement(string name);
            void StoreStatsAndAchievements();
            void RequestUserStatsAndAchievements();
        }

        public static IStats Stats()
        {
            throw new Error("Galaxy Peer is not initialized");
        }
    }
}
