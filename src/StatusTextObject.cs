/// <summary>
/// One floating text queued over a character: what it says, how it moves and how long it lasts.
/// mContinueToNextTime is how long until the next text may show; -1 waits for this text's life.
/// </summary>
public class StatusTextObject
{
	public string mText;
	public float mSpeed;
	public float mLife;
	public StatusEffectType mType;
	public ResistType mDamageType = ResistType.NONE;
	public string mData;
	public float mContinueToNextTime = -1f;
}
