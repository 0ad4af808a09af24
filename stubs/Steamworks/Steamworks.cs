// Stand-in for Steamworks.NET (SteamUserStats, SteamUtils, Callback<T>, GamepadTextInputDismissed_t
// and the gamepad text-input enums). Steam is a sign-in platform that is never initialised here:
// every call into it fails as it does when the Steam client is not running, so the game takes its
// paths for no platform. Written from the game's callers.
using System;

namespace Steamworks
{
    internal static class SteamNotRunning
    {
        public static InvalidOperationException Error()
        {
            return new InvalidOperationException("Steamworks is not initialized.");
        }
    }

    public static class SteamUserStats
    {
        public static bool SetAchievement(string pchName) { throw SteamNotRunning.Error(); }
        public static bool StoreStats() { throw SteamNotRunning.Error(); }
        public static bool ResetAllStats(bool bAchievementsToo) { throw SteamNotRunning.Error(); }
    }

    public enum EGamepadTextInputMode { k_EGamepadTextInputModeNormal = 0 }
    public enum EGamepadTextInputLineMode { k_EGamepadTextInputLineModeSingleLine = 0 }

    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck() { throw SteamNotRunning.Error(); }
        public static bool ShowGamepadTextInput(EGamepadTextInputMode eInputMode, EGamepadTextInputLineMode eLineInputMode, string pchDescription, uint unCharMax, string pchExistingText) { throw SteamNotRunning.Error(); }
        public static uint GetEnteredGamepadTextLength() { throw SteamNotRunning.Error(); }
        public static bool GetEnteredGamepadTextInput(out string pchText, uint cchText) { throw SteamNotRunning.Error(); }
    }

    public struct GamepadTextInputDismissed_t
    {
        public const int k_iCallback = 714;
        public bool m_bSubmitted;
        public uint m_unSubmittedText;
    }

    /// <summary>A registration for a Steam callback. Steam never runs here, so it never fires.</summary>
    public sealed class Callback<T> : IDisposable
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func) => new Callback<T>();

        public void Dispose() { }
    }
}
