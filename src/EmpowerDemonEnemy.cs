/// <summary>
/// When a demon with AllowEmpowerBuff dies, it looks among the units GetNeighbourOpponents(false,
/// null) returns for the EmpowerDemonEnemy that also allows the buff and has the highest current
/// HP, keeping the first on ties. That demon gets an empower buff worth 20 plus any existing
/// empower value, which replaces the old buff, so an existing 20 becomes 40. Base death handling
/// runs afterwards.
/// </summary>
public class EmpowerDemonEnemy : BaseEnemy {
    public bool AllowEmpowerBuff = true;

    protected override void _OnDeath() {
        if (AllowEmpowerBuff) {
            // Find the neighbouring demon with the most health
            BaseEnemy empowerMe = null;
            foreach (Unit u in StageObject.Cell.GetNeighbourOpponents(false, null)) {
                if (u.CharacterClass is EmpowerDemonEnemy && (u.CharacterClass as EmpowerDemonEnemy).AllowEmpowerBuff) {
                    if (empowerMe == null || empowerMe.GetCurrentSubStat (CharacterEnums.CharacterSubStats.HP) < u.CharacterClass.GetCurrentSubStat (CharacterEnums.CharacterSubStats.HP)) {
                        empowerMe = u.CharacterClass as BaseEnemy;
                    }
                }
            }
            if (empowerMe != null) {
                BuffBase exisitingBuff = empowerMe.CurrentBuffs.Find (delegate(BuffBase a) {
                    return a.UniqueNameId == "empower";
                });
                int amount = 20;
                if (exisitingBuff != null) {
                    amount += exisitingBuff.Value;
                    empowerMe.RemoveBuff (exisitingBuff);
                }
                empowerMe.AddBuff (new BuffEmpower (empowerMe, amount));
            }
        }

        base._OnDeath ();
    }
}
