/*
 * Exposes localized upgrade texts as static string properties, one per translation key, so other
 * code can read a translated string by property name instead of typing the key. Every getter calls
 * LocalizationManager.GetTranslation with its own key and the same fixed trailing arguments. The
 * getters store nothing, so each read is a fresh lookup. Each key is the prefix tio_upgrade_, then
 * a family name, two digits joined by an underscore, and one of the suffixes Description, Name or
 * Tooltip. The properties share no state and can be read in any order; each depends only on the
 * data the manager has loaded.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
namespace I2.Loc
{
    public static partial class ScriptLocalization
    {
        /// <summary>
        /// Each property name repeats its key string exactly, but the two are separate tokens.
        /// Renaming the property with an IDE refactor leaves the literal unchanged, and editing
        /// only the literal makes the getter look up a different term than its name shows. To add
        /// an entry, copy a whole getter and change the name and the string together. Put it in its
        /// alphabetical place, which keeps the Description, Name and Tooltip of one digit pair next
        /// to each other.
        /// </summary>
        public static string tio_upgrade_StormcallerStaticCharge2_3Description
        {
            // After the key, the arguments follow I2 Localization's GetTranslation order: fix text
            // for right-to-left languages (true), maximum line length for that fix (0, so no
            // wrapping), leave numbers unreversed in right-to-left text (true), apply parameters
            // (false), local parameters root (null) and override language (null). With no
            // override, the manager's current language is used. With parameters off, any
            // placeholders in the stored text come back unfilled, so a caller that needs them
            // filled must do that itself.
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerStaticCharge2_3Description", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// Each read performs a new lookup, here and in every other getter. A caller that keeps the
        /// returned string in a field keeps the text of the language active at that moment. It will
        /// not see a later language switch unless it reads the property again.
        /// </summary>
        public static string tio_upgrade_StormcallerStaticCharge2_3Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerStaticCharge2_3Name", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// The three keys of one digit pair differ only in their suffix. Here the pair 2_3 of
        /// StaticCharge links the Description at the top of the class, the Name above and this
        /// Tooltip. The suffixes sort alphabetically, which is why Description always comes first
        /// in each triplet.
        /// </summary>
        public static string tio_upgrade_StormcallerStaticCharge2_3Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerStaticCharge2_3Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// StaticCharge moves here from first digit 2 to first digit 3. Under 3 only the second
        /// digits 0 and 1 appear, each with all three suffixes, so six getters cover that digit.
        /// StaticCharge has nine getters in all: one triplet under 2 and two under 3.
        /// </summary>
        public static string tio_upgrade_StormcallerStaticCharge3_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerStaticCharge3_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerStaticCharge3_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerStaticCharge3_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerStaticCharge3_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerStaticCharge3_0Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// This is pair 3_1, the last StaticCharge pair. The next getter starts a new family
        /// because Tempest sorts after StaticCharge, and both share the Stormcaller part of the
        /// key.
        /// </summary>
        public static string tio_upgrade_StormcallerStaticCharge3_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerStaticCharge3_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerStaticCharge3_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerStaticCharge3_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerStaticCharge3_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerStaticCharge3_1Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// The Tempest family starts here and runs through pair 3_1. First digit 0 has second
        /// digits 0 and 1, first digits 1 and 2 each have 0 through 3, and first digit 3 has 0 and
        /// 1. That gives twelve pairs, and with three suffixes each, thirty-six getters.
        /// </summary>
        public static string tio_upgrade_StormcallerTempest0_0Description
        {
            // This call is no cheaper than the others. Code that reads a property several times
            // per frame repeats the manager lookup each time, so a caller that only needs one
            // language's text for a short span can read it once into a local.
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest0_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest0_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest0_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest0_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest0_0Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// Pair 0_1 ends first digit 0 for Tempest after two pairs. The digits sort as single
        /// characters, so the order stays numeric only while each digit is below 10. A second digit
        /// of 10 would sort as text and land before 2.
        /// </summary>
        public static string tio_upgrade_StormcallerTempest0_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest0_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest0_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest0_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest0_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest0_1Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// First digit 1 of Tempest is the first to reach second digit 3, with pairs 1_0, 1_1, 1_2
        /// and 1_3 taking twelve getters. Its Description, Name and Tooltip triplets follow one
        /// another without gaps, each key ending in its own digit pair.
        /// </summary>
        public static string tio_upgrade_StormcallerTempest1_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_1Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_2Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_2Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_2Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_2Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_2Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_2Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_3Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_3Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_3Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_3Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest1_3Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest1_3Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// First digit 2 of Tempest repeats the shape of first digit 1 exactly: four pairs, 2_0 to
        /// 2_3, each with all three suffixes, so the same twelve-getter block appears again.
        /// </summary>
        public static string tio_upgrade_StormcallerTempest2_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_1Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_2Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_2Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_2Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_2Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_2Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_2Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_3Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_3Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_3Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_3Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest2_3Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest2_3Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// First digit 3 closes Tempest with pairs 3_0 and 3_1. This mirrors first digit 0 at the
        /// start of the family, so the family's blocks run two, four, four, two pairs in size.
        /// </summary>
        public static string tio_upgrade_StormcallerTempest3_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest3_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest3_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest3_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest3_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest3_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest3_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest3_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest3_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest3_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_StormcallerTempest3_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_StormcallerTempest3_1Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// The Valkyrie getters start here, after every Stormcaller key, because V sorts after S.
        /// Aegis uses the same digit layout as Tempest: first digits 0 and 3 have two second digits
        /// each, and 1 and 2 have four. That makes thirty-six getters, from 0_0 to 3_1, so a change
        /// to one family's layout can be checked against the other's.
        /// </summary>
        public static string tio_upgrade_ValkyrieAegis0_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis0_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis0_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis0_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis0_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis0_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis0_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis0_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis0_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis0_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis0_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis0_1Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// First digit 1 of Aegis holds pairs 1_0 to 1_3. For example, the key for pair 1_2 with
        /// the Name suffix is tio_upgrade_ValkyrieAegis1_2Name, and it appears as both the property
        /// name and the string passed to the manager.
        /// </summary>
        public static string tio_upgrade_ValkyrieAegis1_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_1Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_2Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_2Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_2Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_2Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_2Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_2Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_3Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_3Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_3Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_3Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis1_3Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis1_3Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// First digit 2 of Aegis again has four pairs, 2_0 to 2_3, matching Tempest's first digit
        /// 2 one for one in shape, though the keys, and so the texts looked up, differ.
        /// </summary>
        public static string tio_upgrade_ValkyrieAegis2_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_1Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_2Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_2Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_2Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_2Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_2Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_2Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_3Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_3Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_3Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_3Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis2_3Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis2_3Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// Pairs 3_0 and 3_1 close Aegis. The final getter in this block, the Tooltip of 3_1, is
        /// followed by ChampionsOrder, which sorts after Aegis within the Valkyrie part of the key.
        /// </summary>
        public static string tio_upgrade_ValkyrieAegis3_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis3_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis3_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis3_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis3_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis3_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis3_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis3_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis3_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis3_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieAegis3_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieAegis3_1Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// ChampionsOrder has the same two, four, four, two layout as Tempest and Aegis, from pair
        /// 0_0 to pair 3_1, again thirty-six getters. The family name is written as one unbroken
        /// word inside each key, so it must be copied exactly when a new getter is added.
        /// </summary>
        public static string tio_upgrade_ValkyrieChampionsOrder0_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder0_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder0_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder0_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder0_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder0_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder0_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder0_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder0_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder0_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder0_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder0_1Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// ChampionsOrder first digit 1 covers pairs 1_0 to 1_3. As everywhere in the class, each
        /// getter passes only its own literal key, so getters never read one another and none
        /// depends on an earlier property having been read.
        /// </summary>
        public static string tio_upgrade_ValkyrieChampionsOrder1_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_1Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_2Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_2Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_2Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_2Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_2Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_2Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_3Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_3Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_3Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_3Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder1_3Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder1_3Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// First digit 2 of ChampionsOrder mirrors first digit 1: four pairs, 2_0 to 2_3, with
        /// Description, Name and Tooltip in that order for each pair.
        /// </summary>
        public static string tio_upgrade_ValkyrieChampionsOrder2_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_1Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_2Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_2Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_2Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_2Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_2Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_2Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_3Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_3Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_3Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_3Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder2_3Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder2_3Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// Pairs 3_0 and 3_1 close ChampionsOrder, two pairs as under first digit 0, which
        /// completes the two, four, four, two layout this family shares with Tempest and Aegis.
        /// </summary>
        public static string tio_upgrade_ValkyrieChampionsOrder3_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder3_0Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder3_0Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder3_0Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder3_0Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder3_0Tooltip", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder3_1Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder3_1Description", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder3_1Name
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder3_1Name", true, 0, true, false, null, null);}
        }
        
        public static string tio_upgrade_ValkyrieChampionsOrder3_1Tooltip
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieChampionsOrder3_1Tooltip", true, 0, true, false, null, null);}
        }
        
        /// <summary>
        /// GuardianAngel comes last because its name sorts after ChampionsOrder within Valkyrie.
        /// Its pair 0_0 has only a Description getter, so the class ends on a Description rather
        /// than a Tooltip. Like every other getter, it forwards its literal key with the same fixed
        /// arguments.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel0_0Description
        {
            get { return LocalizationManager.GetTranslation ("tio_upgrade_ValkyrieGuardianAngel0_0Description", true, 0, true, false, null, null);}
        }
    }
}
