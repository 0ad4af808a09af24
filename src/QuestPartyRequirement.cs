/// <summary>
/// Party requirements for a quest, set either by age band or by sex.
/// </summary>
public enum QuestPartyRequirement {
	AGE_UNDER_21,
	AGE_UNDER_30,
	AGE_OVER_30,
	AGE_OVER_50,
	AGE_OVER_70,
	SEX_MALE,
	SEX_FEMALE
}
