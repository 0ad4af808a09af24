/// <summary>
/// Applies a one-round -5 Speed mod when built and removes that same mod instance at shutdown. The
/// description states 10% extra damage with the ambushAvoidance2 perk and 15% without it.
/// </summary>
public class DebuffAmbushed : DebuffBase
{
	private StatMod mod;

	public DebuffAmbushed(BaseClass character)
		: base(character, null, 1)
	{
		mResourceIcon = "genericDebuff";
		mName = "Ambushed";
		UniqueNameId = "Ambushed";
		if (GuildManager.Instance.Upgrades.HasPerkById("ambushAvoidance2"))
		{
			mDescription = "Take 10% extra damage and -5 to Speed for the first round";
		}
		else
		{
			mDescription = "Take 15% extra damage and -5 to Speed for the first round";
		}
		mod = new StatMod(1, -5);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod);
	}

	public override void Shutdown()
	{
		Character.RemoveSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod);
		base.Shutdown();
	}
}
