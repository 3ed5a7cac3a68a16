// Stand-in for I2 Localization: LocalizationManager over the language source asset "I2Languages" in Resources.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    [Serializable]
    public class LanguageData
    {
        public string Name;
        public string Code;
        public byte Flags;

        public bool IsEnabled()
        {
            return (Flags & (byte)eLanguageDataFlags.DISABLED) == 0;
        }

        public void SetEnabled(bool bEnabled)
        {
            if (bEnabled) Flags = (byte)(Flags & ~(byte)eLanguageDataFlags.DISABLED);
            else Flags = (byte)(Flags | (byte)eLanguageDataFlags.DISABLED);
        }
    }

    /// <summary>
    /// One term with a translation per language, in the order of the source's languages.
    /// </summary>
    [Serializable]
    public class TermData
    {
        public string Term;
        public string[] Languages = new string[0];
    }

    [Serializable]
    public class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();
    }

    public class LanguageSourceAsset : ScriptableObject
    {
        public LanguageSourceData mSource = new LanguageSourceData();
    }

    /// <summary>
    /// The current language starts as the source's first one. Codes match whatever the case, and
    /// a Java style "en_US" matches "en-US". A missing translation falls back to the first language.
    /// </summary>
    public static class LocalizationManager
    {
        private static List<LanguageSourceData> _sources;
        private static string _currentLanguage;
        private static string _currentLanguageCode;

        public static List<LanguageSourceData> Sources
        {
            get
            {
                Load();
                return _sources;
            }
        }

        /// <summary>
        /// Setting a code picks the language with that code, or else the first with the same
        /// language part; with no match the language stays as it was.
        /// </summary>
        public static string CurrentLanguageCode
        {
            get
            {
                Load();
                return _currentLanguageCode;
            }
            set
            {
                LanguageData language = FindLanguage(value, false);
                if (language != null)
                {
                    SetLanguageAndCode(language.Name, language.Code, false, false);
                }
            }
        }

        public static List<string> GetAllLanguagesCode(bool allowRegions = true, bool SkipDisabled = true)
        {
            List<string> codes = new List<string>();
            foreach (LanguageSourceData source in Sources)
            {
                foreach (LanguageData language in source.mLanguages)
                {
                    if (string.IsNullOrEmpty(language.Code) || (SkipDisabled && !language.IsEnabled()))
                    {
                        continue;
                    }
                    string code = allowRegions ? language.Code : LanguagePart(language.Code);
                    if (!codes.Contains(code))
                    {
                        codes.Add(code);
                    }
                }
            }
            return codes;
        }

        public static string GetLanguageFromCode(string Code, bool exactMatch = true)
        {
            LanguageData language = FindLanguage(Code, exactMatch);
            return language != null ? language.Name : null;
        }

        /// <summary>
        /// Both flags are ignored, and the language is only set here. I2 saves the chosen language
        /// to its settings when RememberLanguage is true, and relocalizes the loaded texts when the
        /// language changes or Force is set.
        /// </summary>
        public static void SetLanguageAndCode(string LanguageName, string LanguageCode, bool RememberLanguage = true, bool Force = false)
        {
            Load();
            _currentLanguage = LanguageName;
            _currentLanguageCode = LanguageCode;
        }

        /// <summary>
        /// FixForRTL is ignored, so right-to-left text comes back exactly as stored. I2 fixes such
        /// text up for display when this is true and the current language is right-to-left.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true)
        {
            foreach (LanguageSourceData source in Sources)
            {
                TermData term = source.mTerms.Find(t => t.Term == Term);
                if (term == null)
                {
                    continue;
                }
                int index = source.mLanguages.FindIndex(l => l.Name == _currentLanguage);
                if (index >= 0 && index < term.Languages.Length && !string.IsNullOrEmpty(term.Languages[index]))
                {
                    return term.Languages[index];
                }
                return term.Languages.Length > 0 ? term.Languages[0] : null;
            }
            return null;
        }

        private static void Load()
        {
            if (_sources != null)
            {
                return;
            }
            _sources = new List<LanguageSourceData>();
            LanguageSourceAsset asset = Resources.Load<LanguageSourceAsset>("I2Languages");
            if (asset != null && asset.mSource.mLanguages.Count > 0)
            {
                _sources.Add(asset.mSource);
                _currentLanguage = asset.mSource.mLanguages[0].Name;
                _currentLanguageCode = asset.mSource.mLanguages[0].Code;
            }
        }

        private static LanguageData FindLanguage(string code, bool exactMatch)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            code = Normalize(code);
            foreach (LanguageSourceData source in Sources)
            {
                LanguageData language = source.mLanguages.Find(l => !string.IsNullOrEmpty(l.Code) && Normalize(l.Code) == code)
                    ?? (exactMatch ? null : source.mLanguages.Find(l => !string.IsNullOrEmpty(l.Code) && LanguagePart(Normalize(l.Code)) == LanguagePart(code)));
                if (language != null)
                {
                    return language;
                }
            }
            return null;
        }

        private static string Normalize(string code)
        {
            return code.Replace('_', '-').ToLowerInvariant();
        }

        private static string LanguagePart(string code)
        {
            int dash = code.IndexOf('-');
            return dash < 0 ? code : code.Substring(0, dash);
        }
    }
}
