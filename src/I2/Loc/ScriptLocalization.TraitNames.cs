/*
 * Provides each trait-name localization term as a static string property, so game code can read a
 * translated trait label by member name instead of passing a raw key around. Every getter hands
 * its own key literal, which matches the property name exactly, to I2's
 * LocalizationManager.GetTranslation with the same fixed set of extra arguments, and returns that
 * call's result unchanged. Nothing is stored in this class. Each read performs a fresh lookup, so
 * the text follows whatever language the manager has active at that moment.
 */
namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// The arguments after the key are the same for every property. They ask the manager to
		/// apply right-to-left reordering when the language needs it (true), with no line-length
		/// limit for that reordering (0), while leaving digits alone (true). They also turn off
		/// parameter substitution (false), pass no parameter root object (null), and give no
		/// language override (null), so the currently selected language is used.
		/// </summary>
		public static string tio_Trait_ArmorBreaker
		{
			get
			{
				// Only the key literal decides which term is fetched. Renaming the property leaves
				// the lookup unchanged, while editing the literal points it at a different term.
				// Change both together when adding or renaming a trait label.
				return LocalizationManager.GetTranslation("tio_Trait_ArmorBreaker", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// There is no setter, so the compiler rejects any assignment. To change the text shown for
		/// this trait, edit the translation entry for its key rather than this class.
		/// </summary>
		public static string tio_Trait_Asthmatic
		{
			get
			{
				// Because applyParameters is false, the manager is not asked to fill in parameter
				// placeholders. Any such tokens in the translated text reach the caller as
				// written, and substitution, if needed, must happen on the returned string.
				return LocalizationManager.GetTranslation("tio_Trait_Asthmatic", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Nothing is kept between reads, so a caller that shows this label many times per frame
		/// repeats the manager lookup each time. Holding the result in a local until the language
		/// changes avoids that repeated work.
		/// </summary>
		public static string tio_Trait_Backstabber
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Backstabber", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Entries are ordered alphabetically by key, which puts variants of one word next to each
		/// other, such as BleedImmune and BleedingStrikes. Inserting new entries in the same order
		/// keeps the list easy to scan.
		/// </summary>
		public static string tio_Trait_BleedImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_BleedImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_BleedingStrikes
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_BleedingStrikes", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// This key is separate from tio_Trait_FearOfBlighted further down. The two share a word
		/// but are looked up independently, so translating one does not supply text for the other.
		/// </summary>
		public static string tio_Trait_Blighted
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Blighted", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Blind
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Blind", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_BlindImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_BlindImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Bloodhound
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Bloodhound", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Bludgeon
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Bludgeon", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Brave
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Brave", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_BurdenOfPower
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_BurdenOfPower", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_BurnImmune
		{
			get
			{
				// The ...Immune keys are Bleed, Blind, Burn, Fear, Freeze, Mark, Root, Sleep,
				// Slow, Stagger, Stun and Taunt. Each has its own entry, and none is built from
				// the plain effect name, so a translator supplies every one separately.
				return LocalizationManager.GetTranslation("tio_Trait_BurnImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Burnout
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Burnout", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_CalculatedApproach
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_CalculatedApproach", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Cannibal
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Cannibal", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Cautious
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Cautious", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Clausterphobic
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Clausterphobic", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Claustrophobic
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Claustrophobic", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_ClosingSpeed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_ClosingSpeed", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Clumsy
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Clumsy", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Consume
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Consume", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Content
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Content", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Coordinated
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Coordinated", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_CorneredBeast
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_CorneredBeast", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Cowardly
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Cowardly", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Critical, Defense, Evasion, Power and Shield each have their own ...Blessing key. No
		/// shared "Blessing" term is combined with a prefix here, so the whole phrase comes from
		/// each entry.
		/// </summary>
		public static string tio_Trait_CriticalBlessing
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_CriticalBlessing", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The ...Bane keys are Crushing, Fire, Frost, Holy, Lightning and Piercing. Each is a
		/// complete term of its own, so word order within the phrase is left entirely to each
		/// language's translation.
		/// </summary>
		public static string tio_Trait_CrushingBane
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_CrushingBane", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Cursed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Cursed", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_DamageControl
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_DamageControl", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Deaf
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Deaf", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_DefenseBlessing
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_DefenseBlessing", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_DevilsPact
		{
			get
			{
				// The key contains only letters and underscores. Any apostrophe or spacing in the
				// displayed name comes from the translated text, not from this literal.
				return LocalizationManager.GetTranslation("tio_Trait_DevilsPact", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Disloyal
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Disloyal", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_DoubleAction
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_DoubleAction", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_DrasticMeasures
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_DrasticMeasures", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Duelist
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Duelist", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Dullard
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Dullard", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Dutiful
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Dutiful", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_EagleEyes
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_EagleEyes", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_EarLoss
		{
			get
			{
				// EarLoss and EyeLoss are distinct terms. Both are fetched by exact key, so
				// sharing the "Loss" suffix has no effect on what either returns.
				return LocalizationManager.GetTranslation("tio_Trait_EarLoss", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Enrage
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Enrage", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_EvasionBlessing
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_EvasionBlessing", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Evasive
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Evasive", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Executioner
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Executioner", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_EyeForAnEye
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_EyeForAnEye", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_EyeLoss
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_EyeLoss", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Faithless
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Faithless", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FearImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearImmune", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The FearOf... keys are Authority, Blighted, Creatures, Demons, Mages, Necromancers,
		/// Outlaws, Undead and Wraiths. Each is a separate full key, so the "fear of" wording is
		/// repeated inside every translation rather than composed here.
		/// </summary>
		public static string tio_Trait_FearOfAuthority
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearOfAuthority", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FearOfBlighted
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearOfBlighted", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FearOfCreatures
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearOfCreatures", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FearOfDemons
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearOfDemons", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FearOfMages
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearOfMages", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FearOfNecromancers
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearOfNecromancers", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FearOfOutlaws
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearOfOutlaws", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FearOfUndead
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearOfUndead", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FearOfWraiths
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FearOfWraiths", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FinalStand
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FinalStand", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FireBane
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FireBane", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FitnessFreak
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FitnessFreak", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FlashInThePan
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FlashInThePan", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FortifiedGuard
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FortifiedGuard", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Fortitude
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Fortitude", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Frail
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Frail", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FreezeImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FreezeImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_FrostBane
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_FrostBane", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Giant
		{
			get
			{
				// Giant is also the start of GiantSlayer, but the manager matches whole keys, so
				// reading this property never returns the GiantSlayer text and the reverse also
				// holds.
				return LocalizationManager.GetTranslation("tio_Trait_Giant", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_GiantSlayer
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_GiantSlayer", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Greedy
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Greedy", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Grief
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Grief", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_GrieviousStrikes
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_GrieviousStrikes", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_HardOfHearing
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_HardOfHearing", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_HardToHit
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_HardToHit", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Harmony
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Harmony", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Harsh
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Harsh", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Hasty
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Hasty", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Headstrong
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Headstrong", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Healer
		{
			get
			{
				// Healer and HealingHands are separate terms even though their text may be
				// similar. Changing one entry leaves the other as it is.
				return LocalizationManager.GetTranslation("tio_Trait_Healer", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_HealingHands
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_HealingHands", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_HeavyHanded
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_HeavyHanded", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_HeightenedSenses
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_HeightenedSenses", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Hemopheliac
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Hemopheliac", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Hesitant
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Hesitant", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_HolyBane
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_HolyBane", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Honorable
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Honorable", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Immovable
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Immovable", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Impatient
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Impatient", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_ImposterSyndrome
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_ImposterSyndrome", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Insane
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Insane", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_InspirationalLeader
		{
			get
			{
				// InspirationalLeader and Leader further down are separate keys. Each property
				// fetches only its own term, so both need their own translations.
				return LocalizationManager.GetTranslation("tio_Trait_InspirationalLeader", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_IronWill
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_IronWill", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_KeenEye
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_KeenEye", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_KillerInstinct
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_KillerInstinct", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_LastChance
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_LastChance", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Leader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Leader", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Lethal
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Lethal", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_LifeDrain
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_LifeDrain", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Lifer
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Lifer", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_LightningBane
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_LightningBane", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_LoneWolf
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_LoneWolf", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Marathoner
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Marathoner", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_MarkImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_MarkImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Merciful
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Merciful", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_MidasTouch
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_MidasTouch", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Miracle
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Miracle", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Narcolepsy
		{
			get
			{
				// Since ignoreRTLnumbers is passed as true, any digits in a right-to-left
				// translation of this term keep their written order instead of being reversed
				// along with the letters.
				return LocalizationManager.GetTranslation("tio_Trait_Narcolepsy", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Nimble
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Nimble", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_OpenMinded
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_OpenMinded", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Overconfidence
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Overconfidence", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Pacifist
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Pacifist", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_PainTolerance
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_PainTolerance", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_PartingShot
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_PartingShot", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_PiercingBane
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_PiercingBane", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Plague
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Plague", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_PocketsOfGold
		{
			get
			{
				// The 0 passed as the line-length limit means right-to-left reordering treats the
				// whole text as one line. If the label must wrap, that wrapping has to be done by
				// the UI element that shows it.
				return LocalizationManager.GetTranslation("tio_Trait_PocketsOfGold", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_PowerBlessing
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_PowerBlessing", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_ProblemSolver
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_ProblemSolver", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Rampup
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Rampup", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Rash
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Rash", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_ReadyForAction
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_ReadyForAction", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Reckless
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Reckless", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Regeneration
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Regeneration", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_RegenerativeBarrie
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_RegenerativeBarrie", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_RootImmune
		{
			get
			{
				// With no override language passed, the result depends on the manager's current
				// language at the time of the read. Two reads separated by a language change can
				// therefore return different strings.
				return LocalizationManager.GetTranslation("tio_Trait_RootImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_RunningStart
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_RunningStart", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Savage
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Savage", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_SecondWind
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_SecondWind", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Shaken
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Shaken", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_SharpMinded
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_SharpMinded", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_ShieldBlessing
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_ShieldBlessing", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_ShortStature
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_ShortStature", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Sick
		{
			get
			{
				// Sick and Sickly, two entries below, are separate keys. The exact literal decides
				// which one is read, so a caller must use the property that matches the intended
				// term.
				return LocalizationManager.GetTranslation("tio_Trait_Sick", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Sickly
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Sickly", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_SleepImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_SleepImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_SlowImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_SlowImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Sluggish
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Sluggish", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_SplashDamage
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_SplashDamage", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_StaggerImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_StaggerImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_StaggeringStrikes
		{
			get
			{
				// StaggeringStrikes and StaggerImmune above are independent keys. Ordering puts
				// them together, but neither lookup depends on the other.
				return LocalizationManager.GetTranslation("tio_Trait_StaggeringStrikes", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Stubborn
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Stubborn", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_StunImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_StunImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_SurvivalInstinct
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_SurvivalInstinct", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Swift
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Swift", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_TacticalRetreat
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_TacticalRetreat", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Tactician
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Tactician", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_TauntImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_TauntImmune", true, 0, true, false, null, null);
			}
		}

		public static string tio_Trait_Terrifying
		{
			get
			{
				// This is the last entry in the list. Like every other property here, it returns
				// the text for the language active at the moment of the read, so UI that stores
				// the string must read it again itself when the language changes.
				return LocalizationManager.GetTranslation("tio_Trait_Terrifying", true, 0, true, false, null, null);
			}
		}
	}
}
