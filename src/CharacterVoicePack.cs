/// <summary>
/// The voice lines of a character: the sound played when it takes damage and the two attack
/// shouts. FModEvents.Count marks a line the character does not have.
/// </summary>
public class CharacterVoicePack
{
	public FModEvents OnTakeDamage = FModEvents.Count;
	public FModEvents OnDealDamage0 = FModEvents.Count;
	public FModEvents OnDealDamage1 = FModEvents.Count;
}
