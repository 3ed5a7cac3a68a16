/*
 * Stores four on/off settings in PlayerPrefs as 1 or 0 and saves on every write. Defaults for the
 * first-time, music and sound settings come from a config asset loaded in Initialize_Internal, so
 * those getters need initialization first. The Chinese content flag instead defaults to true when
 * the localization language code is zh, zh-CN or zh-TW.
 */
using I2.Loc;
using UnityEngine;

public class SaveModule : BaseModule, ISaveModule
{
    private const string MUSIC_ON = "FENLATIA_APP_MUSIC_ON";
    private const string SOUND_ON = "FENLATIA_APP_SOUND_ON";
    private const string FIRST_TIME = "FENLATIA_APP_FIRST_TIME";
    private const string CHINESE_CONTENT = "FENLATIA_APP_CHINESE_CONTENT";

    private SaveModuleConfig config;

    public SaveModule(string moduleConfigPath) : base(moduleConfigPath)
    {
    }

    public bool FirstTime
    {
        get { return GetBool(FIRST_TIME, config.IsFirstTime); }
        set { SetBool(FIRST_TIME, value); }
    }
    
    public bool MusicOn
    {
        get { return GetBool(MUSIC_ON, config.IsMusicOnDefault); }
        set { SetBool(MUSIC_ON, value); }
    }

    public bool SoundOn
    {
        get { return GetBool(SOUND_ON, config.IsSoundOnDefault); }
        set { SetBool(SOUND_ON, value); }
    }

    public bool ChineseContent
    {
        get
        {
            return GetBool(CHINESE_CONTENT,
                LocalizationManager.CurrentLanguageCode == "zh" ||
                LocalizationManager.CurrentLanguageCode == "zh-CN" ||
                LocalizationManager.CurrentLanguageCode == "zh-TW");
        } 
        set { SetBool(CHINESE_CONTENT, value); }
    }


    protected override void Initialize_Internal()
    {
        config = Resources.Load(moduleConfigPath) as SaveModuleConfig;
    }
    
    private bool GetBool(string key, bool defaultValue)
    {
        // A missing key returns the default encoded as 1 or 0, and any stored value other than 1
        // reads as false.
        return PlayerPrefs.GetInt(key, (defaultValue) ? 1 : 0) == 1;
    }

    private void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, (value) ? 1 : 0);
            // Each write is flushed to disk immediately instead of waiting for the application to
            // quit.
            PlayerPrefs.Save();
    }
}
