// Stand-in for the SteamManager script that starts Steamworks.NET. Steam is a sign-in platform
// that is never initialised here, so Initialized stays false and the game takes its non-Steam paths.
public class SteamManager
{
    private static bool s_initialized;

    /// <summary>True only after SteamAPI.Init succeeded; that never happens in this build.</summary>
    public static bool Initialized { get { return s_initialized; } }
}
