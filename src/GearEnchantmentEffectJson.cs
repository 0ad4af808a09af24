/// <summary>
/// Holds one gear enchantment effect in two shapes: all-string fields with NONE and NUM_STATS as
/// defaults, and typed enum fields; both carry the same three float values.
/// </summary>
public class GearEnchantmentEffectJson {
	public string uniqueId;
	public string type = "";
	public string relatedDamageType = "NONE";
	public string relatedSubStat = "NUM_STATS";
	public float valueA;
	public float valueB;
	public float valueC;
}

public class GearEnchantmentEffect {
    public string UniqueId;
    public EnchantmentEffect EffectType;
    public ResistType RelatedDamageType;
    public float ValueA;
    public float ValueB;
    public float ValueC;
    public CharacterEnums.CharacterSubStats RelatedSubStat = CharacterEnums.CharacterSubStats.NUM_STATS;
}
