/*
 * A permanent buff that cannot be cleansed or removed. It picks a random current enemy's main
 * damage type and grants the wearer resistance to it, and Shutdown removes that resistance.
 */
using System.Collections.Generic;

public class BuffChameleonCloak : BuffBase {
    TempResist resist;

    public BuffChameleonCloak(BaseClass character) : 
        base(character, null, 9999, ResistType.NONE) {
        UniqueNameId = "buffChameleonCloak";
        mResourceIcon = "genericBuff";
        mName = "Chameleon Cloak";
        List<ResistType> weakToTypes = new List<ResistType>();
        foreach(BaseClass bc in CombatEngineTIO.Instance.GetEnemies()) {
            weakToTypes.Add(bc.MainDamageType);
        }
        // The integer Random.Range excludes the upper bound, so the index runs from 0 to Count -
        // 1. Repeated types weigh the draw: enemies of types A, A and B give A two chances in
        // three.
        resist = character.AddTempResist(weakToTypes[UnityEngine.Random.Range(0, weakToTypes.Count)], 999);
        mDescription = "Wearing the cloak grants the wearer a random resistance at the start of combat based on the enemies before them. Gained resistance to " + Resist.GetNameFromEnum(resist.Type) + ".";
        CanBeCleansed = false;
        CanBeRemoved = false;
    }

    public override void Shutdown() {
        mCharacter.RemoveTempResist(resist);
        base.Shutdown();
    }
}
