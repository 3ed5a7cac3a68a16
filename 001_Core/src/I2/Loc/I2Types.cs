/*
 * Plain data types for the localization code: translation flags, a translation request struct,
 * language-data flags, and enums for spreadsheet update mode, term type, and the input and plural
 * tags.
 */
namespace I2.Loc
{
    public enum TranslationFlag : byte
    {
        AutoTranslated_Normal = 1,
        AutoTranslated_Touch = 2,
        /// <summary>
        /// 255 sets every bit of the byte, so it contains both Normal (1) and Touch (2); for
        /// example, 255 &amp; 2 == 2.
        /// </summary>
        AutoTranslated_All = 255,
    }

    /// <summary>
    /// Mutable struct, so each copy passed by value has its own fields, but the two arrays are
    /// still shared references.
    /// </summary>
    public struct TranslationRequest
    {
        public string Term;
        public string Text;
        public string LanguageCode;
        public string[] TargetLanguagesCode;
        public string[] Results;
    }

    public enum eLanguageDataFlags
    {
        /// <summary>
        /// Each value is a distinct power of two, so values can be OR-ed together; for example,
        /// DISABLED | NOT_LOADED == 5.
        /// </summary>
        DISABLED = 1,
        KEEP_LOADED = 2,
        NOT_LOADED = 4,
    }

    public enum eSpreadsheetUpdateMode
    {
        None = 0,
        Replace = 1,
        Merge = 2,
        AddNewTerms = 3,
    }

    public enum eTermType
    {
        Text = 0,
        Font = 1,
        Texture = 2,
        AudioClip = 3,
        GameObject = 4,
        Sprite = 5,
        Material = 6,
        TextMeshPFont = 7,
        Object = 8,
    }

    public enum eTransTag_Input
    {
        Any = 0,
        PC = 1,
        Touch = 2,
    }

    public enum eTransTag_Plural
    {
        Any = 0,
        Zero = 1,
        One = 2,
        Many = 3,
    }
}
