/*
 * Holds one level's unlock, stat-point and ability-point rewards and its XP requirement. The
 * constructor overwrites every field, so the initial defaults are replaced.
 */
using TMPro;
using UnityEngine.UI;

public class LevelUpDetailsPackage
{
    public int UnlockAbility = 0;
    public int StatPoints = 12;
    public int AbilityPoints = 1;
    public int XpNeeded = 100;

    public LevelUpDetailsPackage(int abilitiesUnlocked, int statPoints, int abilityPoints, int xp)
    {
        UnlockAbility = abilitiesUnlocked;
        StatPoints = statPoints;
        AbilityPoints = abilityPoints;
        XpNeeded = xp;
    }
}
