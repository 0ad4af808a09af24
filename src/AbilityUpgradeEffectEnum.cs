/// <summary>
/// What an ability upgrade changes: a stat of the user or the target, or CUSTOM for effects the ability handles itself.
/// </summary>
public enum AbilityUpgradeEffectEnum
{
	CUSTOM,
	USER_MODIFY_DMG,
	USER_MODIFY_RANGE,
	USER_MODIFY_CHARGE,
	USER_MODIFY_DURATION,
	USER_MODIFY_MOV,
	USER_MODIFY_EVASION,
	TARGET_MODIFY_DEF
}
