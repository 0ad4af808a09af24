using System.Collections.Generic;
using I2.Loc;
using TIO;
using UnityEngine;

//a once allies always allies spin on fear
public class DebuffWaver : DebuffBase 
{
    public DebuffWaver(BaseClass character, int roundsToLast) : base(character, null, roundsToLast, ResistType.NONE)
    {
        UniqueNameId = "debuffWaver";
        Value = 1;
        mResourceIcon = "waver";
        mName = LocalizationManager.GetTranslation("tio_DebuffWaveName");
        mDescription = LocalizationManager.GetTranslation("tio_DebuffWaveDescription");
        CanBeRemoved = false;
        // Each death counts toward the waver total; the handler is detached in Shutdown.
        EventManager.Instance.OnCharacterDiedEvent += Instance_OnCharacterDiedEvent;
    }

    public override void Shutdown()
    {
        EventManager.Instance.OnCharacterDiedEvent -= Instance_OnCharacterDiedEvent;
        base.Shutdown();
    }

    private void Instance_OnCharacterDiedEvent(BaseClass character, Cell cell)
    {
        // A death raises the count only while the holder lives, and at most by one per death, and only when an
        // Outlaw stands next to the cell.
        if (Character.IsAlive)
        {
            List<Unit> enemies = cell.GetNeighbourOpponents(false);
            foreach (Unit enemy in enemies)
            {
                if (enemy.CharacterClass.ClassName.Contains("Outlaw"))
                {
                    Value++;
                    break;
                }
            }
        }

        // Value starts at 1, so two qualifying deaths reach 3 and turn waver into a two-round
        // self-inflicted fear.
        if (Value >= 3)
        {
            Character.AddStatusText("Waver");
            Character.AddDebuff(new DebuffFear(Character, Character, 2));
            // The flag must be lifted first, or RemoveDebuff could refuse a debuff marked as not
            // removable.
            CanBeRemoved = true;
            Character.RemoveDebuff(this);
        }
        

    }

    
}   
