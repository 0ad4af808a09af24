// Stand-in for I2 Localization (I2.Loc.LocalizationManager, LanguageSourceData): answers a term with
// its text in the current language, read from the data folder:
//   <StreamingAssets>/Data/Localization/<Language>.json   a JSON object {"term": "text", ...}
// A term that is not there answers with the term itself. Text arguments after the term fill {0},
// {1} ... in the text. Right-to-left fixing has nothing to do for the languages shipped.
// Written from the game's callers.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSourceData
    {
        public string Language;
        public Dictionary<string, string> Terms = new Dictionary<string, string>();

        /// <summary>Reads Data/Localization/&lt;language&gt;.json; no file gives no terms.</summary>
        public static LanguageSourceData Load(string language)
        {
            var data = new LanguageSourceData { Language = language };
            string file = Path.Combine(Application.streamingAssetsPath, "Data", "Localization", language + ".json");
            if (File.Exists(file))
                data.Terms = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>();
            return data;
        }

        public bool TryGetTranslation(string term, out string text)
        {
            return Terms.TryGetValue(term, out text) && text != null;
        }
    }

    public static class LocalizationManager
    {
        public static string CurrentLanguage = "English";

        private static readonly Dictionary<string, LanguageSourceData> Sources = new Dictionary<string, LanguageSourceData>();

        private static LanguageSourceData GetSource(string language)
        {
            LanguageSourceData src;
            if (!Sources.TryGetValue(language, out src))
            {
                src = LanguageSourceData.Load(language);
                Sources[language] = src;
            }
            return src;
        }

        /// <summary>
        /// FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters and
        /// localParametersRoot are accepted but ignored here, in every overload: only the term,
        /// overrideLanguage and the text parameters reach Translate. I2 Localization instead
        /// reshapes right-to-left text when FixForRTL is set and fills global or local parameters
        /// when applyParameters is set.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return Translate(Term, overrideLanguage, null);
        }

        public static string GetTranslation(string Term, string param0, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return Translate(Term, overrideLanguage, new object[] { param0 });
        }

        public static string GetTranslation(string Term, string param0, string param1, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return Translate(Term, overrideLanguage, new object[] { param0, param1 });
        }

        public static string GetTranslation(string Term, string param0, string param1, string param2, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return Translate(Term, overrideLanguage, new object[] { param0, param1, param2 });
        }

        private static string Translate(string term, string overrideLanguage, object[] args)
        {
            if (string.IsNullOrEmpty(term)) return term;
            string text;
            if (!GetSource(overrideLanguage ?? CurrentLanguage).TryGetTranslation(term, out text)) return term;
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                    text = text.Replace("{" + i + "}", args[i] as string ?? "");
            }
            return text;
        }
    }
}
