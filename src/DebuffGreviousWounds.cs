/// <summary>
/// Subscribes to the global knockout event on creation and unsubscribes on Shutdown. On any
/// knockout, it asks the knocked-out character, whichever one it is, to remove this instance. The
/// handler therefore stays attached and keeps firing until Shutdown detaches it.
/// </summary>
public class DebuffGreviousWounds : DebuffBase
{
	public DebuffGreviousWounds(BaseClass character, int roundsTolast = 3)
		: base(character, null, roundsTolast, ResistType.GRIEVOUSWOUNDS)
	{
		mResourceIcon = "grievousWounds";
		mName = "Grievous Wounds";
		mDescription = Resist.GetDescriptionFromEnum(ResistType.GRIEVOUSWOUNDS);
		EventManager.Instance.OnCharacterKnockedOutEvent += Instance_OnCharacterKnockedOutEvent;
	}

	public override void Shutdown()
	{
		EventManager.Instance.OnCharacterKnockedOutEvent -= Instance_OnCharacterKnockedOutEvent;
		base.Shutdown();
	}

	private void Instance_OnCharacterKnockedOutEvent(BaseClass character)
	{
		character.RemoveDebuff(this);
	}
}
