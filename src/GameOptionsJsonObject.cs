/// <summary>
/// Saved player settings: volumes, text and combat speed, camera speeds, graphics and accessibility
/// toggles, and debug flags. The two camera speeds are stored as level indices, and the two getters
/// below turn them into multipliers.
/// </summary>
public class GameOptionsJsonObject
{
    public string System = "PC";
    
    public float SFX = 50f;
    
    public float MUSIC = 50f;

    public float MASTER_VOLUME = 100f;
    
    public int PanToOnTurn;

    public bool ViolentDeaths = true;

    public int TextSpeed = 3;

    public float CombatSpeed = 1f;
    
    public bool TutorialMessages = true;

    /// <summary>
    /// Stored as a level from 0 to 5, not as a multiplier. Read it through
    /// GetCameraSpeedWorldUsable.
    /// </summary>
    public int CameraSpeedWorld = 2;

    public int CameraSpeedBattle = 2;

    public int Bloom;

    public int RequireWindowFocus = 1;

    public int VSync;

    public string Directory = "Data";

    public int UseLargeFonts = 1;
    
    public int VFX = 1;

    public int PixelArt;
    
    public int FPS = 60;

    public bool ScreenShake = true;
    
    public bool ZoomEffects = true;
    
    public bool PanToHazard = true;

    public bool MenuEffect = true;
    
    public bool StrobeEffect = true;
    
    public bool DEBUG_ShowEventId;

    public bool DebugEnabled;

    public bool ControllerEnabled;

    /// <summary>
    /// Maps levels 0 to 5 onto 0.75 to 2.0 in steps of 0.25, so the default level 2 gives 1.25. Any
    /// other level, negative or above 5, falls back to 1.
    /// </summary>
    public float GetCameraSpeedWorldUsable()
    {
        switch (CameraSpeedWorld)
        {
            case 0:
                return 0.75f;
            case 1:
                return 1f;
            case 2:
                return 1.25f;
            case 3:
                return 1.5f;
            case 4:
                return 1.75f;
            case 5:
                return 2f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// Uses the same mapping as the world getter, applied to CameraSpeedBattle: the default level 2
    /// gives 1.25, and out-of-range levels give 1.
    /// </summary>
    public float GetCameraSpeedBattleUsable()
    {
        switch (CameraSpeedBattle)
        {
            case 0:
                return 0.75f;
            case 1:
                return 1f;
            case 2:
                return 1.25f;
            case 3:
                return 1.5f;
            case 4:
                return 1.75f;
            case 5:
                return 2f;
            default:
                return 1f;
        }
    }
}
