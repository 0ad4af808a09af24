/*
 * Exposes the localized names and descriptions of character traits as static string properties.
 * Each property forwards one fixed term key to LocalizationManager.GetTranslation and returns the
 * result unchanged. The class keeps no state and stores no results, so every read performs a fresh
 * lookup, and the properties can be read in any order. Within each getter the term key is the
 * property name itself as a string literal. Callers therefore reach a term through a
 * compile-checked member instead of typing the raw key.
 */
namespace I2.Loc
{
	using UnityEngine;
	
public static partial class ScriptLocalization
{
	/// <summary>
	/// Reading this property calls GetTranslation("tio_TraitDescription_Cowardly", true, 0, true,
	/// false, null, null) and returns its result. The key is a literal that repeats the property
	/// name. Renaming the property does not change the key it looks up, and editing the literal
	/// alone leaves the name and key out of step.
	/// </summary>
	public static string tio_TraitDescription_Cowardly
	{
		// The six arguments after the key are the same literals in every getter in this class. A
		// change made here and not repeated elsewhere would make this one term be looked up
		// differently from all its neighbours.
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Cowardly", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// The getter adds no fallback, trimming or null check to GetTranslation's result. For this
	/// term or any other, the caller gets exactly the value the lookup returns, even when the term
	/// cannot be resolved.
	/// </summary>
	public static string tio_TraitDescription_CriticalBlessing
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_CriticalBlessing", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_CrushingBane
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_CrushingBane", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Cursed
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Cursed", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_DamageControl
	{
		// The integer 0 and the boolean flags are passed by position, not by name. Their meaning
		// comes from GetTranslation's parameter order, so swapping two of the booleans would still
		// compile but would set different options.
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_DamageControl", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Deaf
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Deaf", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_DefenseBlessing
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_DefenseBlessing", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_DevilsPact
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_DevilsPact", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Disloyal
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Disloyal", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// No value is cached. Reading DoubleAction in a loop or every frame repeats the GetTranslation
	/// call each time, so a caller that needs the text many times can hold the returned string in a
	/// local.
	/// </summary>
	public static string tio_TraitDescription_DoubleAction
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_DoubleAction", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_DrasticMeasures
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_DrasticMeasures", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Duelist
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Duelist", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Dullard
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Dullard", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Dutiful
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Dutiful", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// Properties in the description group are sorted by ordinal order of their keys, for example
	/// EagleEyes before EarLoss because 'g' sorts before 'r'. The order has no effect on behaviour;
	/// it only makes a term quick to find when adding or checking one.
	/// </summary>
	public static string tio_TraitDescription_EagleEyes
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_EagleEyes", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_EarLoss
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_EarLoss", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Enrage
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Enrage", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_EvasionBlessing
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_EvasionBlessing", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Evasive
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Evasive", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Executioner
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Executioner", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_EyeForAnEye
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_EyeForAnEye", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_EyeLoss
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_EyeLoss", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Faithless
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Faithless", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// FearImmune sorts ahead of the FearOf run because the ordinal value of 'I' is lower than that
	/// of 'O' at the fifth character.
	/// </summary>
	public static string tio_TraitDescription_FearImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearImmune", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// Each FearOf property, from FearOfAuthority down to FearOfWraiths, resolves its own key, and
	/// nothing in this class relates them. Code that wants all of them must read each property
	/// separately.
	/// </summary>
	public static string tio_TraitDescription_FearOfAuthority
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearOfAuthority", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FearOfBlighted
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearOfBlighted", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FearOfCreatures
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearOfCreatures", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FearOfDemons
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearOfDemons", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FearOfMages
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearOfMages", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FearOfNecromancers
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearOfNecromancers", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FearOfOutlaws
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearOfOutlaws", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FearOfUndead
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearOfUndead", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FearOfWraiths
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FearOfWraiths", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FinalStand
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FinalStand", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FireBane
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FireBane", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FitnessFreak
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FitnessFreak", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FlashInThePan
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FlashInThePan", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// FortifiedGuard comes before Fortitude because the keys first differ at "f" versus "t" after
	/// the shared "Forti".
	/// </summary>
	public static string tio_TraitDescription_FortifiedGuard
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FortifiedGuard", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Fortitude
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Fortitude", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Frail
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Frail", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FreezeImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FreezeImmune", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_FrostBane
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_FrostBane", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// Giant and GiantSlayer are separate keys even though one is a prefix of the other.
	/// GetTranslation receives the whole literal, so reading Giant never returns the GiantSlayer
	/// text.
	/// </summary>
	public static string tio_TraitDescription_Giant
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Giant", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_GiantSlayer
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_GiantSlayer", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Greedy
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Greedy", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Grief
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Grief", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_GrieviousStrikes
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_GrieviousStrikes", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// HardOfHearing precedes HardToHit because, after "Hard", the uppercase 'O' sorts before the
	/// uppercase 'T'.
	/// </summary>
	public static string tio_TraitDescription_HardOfHearing
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_HardOfHearing", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_HardToHit
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_HardToHit", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Harmony
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Harmony", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Harsh
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Harsh", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Hasty
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Hasty", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Headstrong
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Headstrong", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Healer
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Healer", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_HealingHands
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_HealingHands", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_HeavyHanded
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_HeavyHanded", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_HeightenedSenses
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_HeightenedSenses", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Hemopheliac
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Hemopheliac", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Hesitant
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Hesitant", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_HolyBane
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_HolyBane", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Honorable
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Honorable", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Immovable
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Immovable", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Impatient
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Impatient", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// All getters are expression-free apart from the single call. Adding logic to one of them,
	/// such as formatting or a default string, would make it the only property whose result differs
	/// from a plain lookup of its key.
	/// </summary>
	public static string tio_TraitDescription_ImposterSyndrome
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_ImposterSyndrome", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Insane
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Insane", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_InspirationalLeader
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_InspirationalLeader", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_IronWill
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_IronWill", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_KeenEye
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_KeenEye", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_KillerInstinct
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_KillerInstinct", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_LastChance
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_LastChance", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Leader
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Leader", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Lethal
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Lethal", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_LifeDrain
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_LifeDrain", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// Lifer follows LifeDrain in ordinal order because uppercase 'D' has a lower code than
	/// lowercase 'r'. A culture-aware sort could place these two the other way round.
	/// </summary>
	public static string tio_TraitDescription_Lifer
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Lifer", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_LightningBane
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_LightningBane", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_LoneWolf
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_LoneWolf", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Marathoner
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Marathoner", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_MarkImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_MarkImmune", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Merciful
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Merciful", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_MidasTouch
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_MidasTouch", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Miracle
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Miracle", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Narcolepsy
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Narcolepsy", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Nimble
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Nimble", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_OpenMinded
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_OpenMinded", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Overconfidence
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Overconfidence", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Pacifist
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Pacifist", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_PainTolerance
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_PainTolerance", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_PartingShot
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_PartingShot", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_PiercingBane
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_PiercingBane", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Plague
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Plague", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_PocketsOfGold
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_PocketsOfGold", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_PowerBlessing
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_PowerBlessing", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_ProblemSolver
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_ProblemSolver", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// Rampup is spelled with a lowercase "u" in both the property name and the key. Term lookup
	/// receives the literal exactly as written, so changing the capitalisation in only one place
	/// would separate the member from the term it reads.
	/// </summary>
	public static string tio_TraitDescription_Rampup
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Rampup", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Rash
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Rash", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_ReadyForAction
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_ReadyForAction", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Reckless
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Reckless", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Regeneration
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Regeneration", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_RegenerativeBarrie
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_RegenerativeBarrie", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_RootImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_RootImmune", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_RunningStart
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_RunningStart", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Savage
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Savage", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_SecondWind
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_SecondWind", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Shaken
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Shaken", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_SharpMinded
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_SharpMinded", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_ShieldBlessing
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_ShieldBlessing", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_ShortStature
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_ShortStature", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// Sick and Sickly, like Giant and GiantSlayer, are distinct full keys. Each property returns
	/// only the text of its own key, whatever the overlap in spelling.
	/// </summary>
	public static string tio_TraitDescription_Sick
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Sick", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Sickly
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Sickly", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_SleepImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_SleepImmune", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_SlowImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_SlowImmune", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Sluggish
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Sluggish", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_SplashDamage
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_SplashDamage", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// StaggerImmune sorts before StaggeringStrikes because uppercase 'I' has a lower code than
	/// lowercase 'i'. WeakenImmune and WeakeningStrikes follow the same rule further down.
	/// </summary>
	public static string tio_TraitDescription_StaggerImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_StaggerImmune", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_StaggeringStrikes
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_StaggeringStrikes", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Stubborn
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Stubborn", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_StunImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_StunImmune", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_SurvivalInstinct
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_SurvivalInstinct", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Swift
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Swift", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_TacticalRetreat
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_TacticalRetreat", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Tactician
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Tactician", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// The several Immune properties (FearImmune, FreezeImmune, MarkImmune, RootImmune,
	/// SleepImmune, SlowImmune, StaggerImmune, StunImmune, TauntImmune, WeakenImmune) are spread
	/// through the list by alphabetical position rather than grouped. Searching by suffix is the
	/// way to find all of them.
	/// </summary>
	public static string tio_TraitDescription_TauntImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_TauntImmune", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Terrifying
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Terrifying", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Thorns
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Thorns", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Titan
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Titan", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_TrainedEye
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_TrainedEye", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Traumatized
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Traumatized", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Treacherous
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Treacherous", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_TunnelVision
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_TunnelVision", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_UnhealthyLifestyle
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_UnhealthyLifestyle", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_Vigilant
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_Vigilant", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_WeakenImmune
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_WeakenImmune", true, 0, true, false, null, null); }
	}
	public static string tio_TraitDescription_WeakeningStrikes
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_WeakeningStrikes", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// WorkHorse is the last key with the tio_TraitDescription_ prefix. The properties after it use
	/// the tio_Trait_ prefix and begin their own alphabetical run from "A".
	/// </summary>
	public static string tio_TraitDescription_WorkHorse
	{
		get { return LocalizationManager.GetTranslation ("tio_TraitDescription_WorkHorse", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// Keys with the tio_Trait_ prefix are separate terms from tio_TraitDescription_ keys. A
	/// property in one group never returns text stored under the other group's key, even for the
	/// same trait word.
	/// </summary>
	public static string tio_Trait_AchillesHeel
	{
		get { return LocalizationManager.GetTranslation ("tio_Trait_AchillesHeel", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// As in the description group, this getter reads the term on every access and returns the
	/// lookup result directly. Its text therefore reflects whatever GetTranslation yields at the
	/// moment of the read.
	/// </summary>
	public static string tio_Trait_Addict
	{
		get { return LocalizationManager.GetTranslation ("tio_Trait_Addict", true, 0, true, false, null, null); }
	}
	public static string tio_Trait_AdrenalineRush
	{
		get { return LocalizationManager.GetTranslation ("tio_Trait_AdrenalineRush", true, 0, true, false, null, null); }
	}
	public static string tio_Trait_Anemic
	{
		get { return LocalizationManager.GetTranslation ("tio_Trait_Anemic", true, 0, true, false, null, null); }
	}
	/// <summary>
	/// Antisocial is the last property in the class. A new term is added by copying one of these
	/// getters and setting both the property name and the literal key to the new term, keeping the
	/// other six arguments as they are.
	/// </summary>
	public static string tio_Trait_Antisocial
	{
		get { return LocalizationManager.GetTranslation ("tio_Trait_Antisocial", true, 0, true, false, null, null); }
	}
}
}
