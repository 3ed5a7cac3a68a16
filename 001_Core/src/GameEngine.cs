/*
 * Holds the game's module registry and drives startup. The constructor creates a persistent
 * GameObject whose CoroutineComponent backs the static CoroutineRunner and CoroutineStopper, and
 * creates the empty module dictionary. Initialize must follow: its coroutine awaits the asset
 * bundle module first, registers every other module under its interface type, calls Initialize on
 * each, applies sound and language settings, adds a language cheat, waits for the permission and
 * API-level prompts, and then loads the menu scene. Module<T>() is the static lookup used
 * elsewhere; it works only after the constructor has run and once the module is registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Torrotor.Unity.AssetBundle.Updater;
using Core.Interface;
using Modules.AssetBundle;
using Modules.Base;
using Modules.Cheat;
using Modules.Pool;
using Modules.Sound;
using Modules.UI;
using Modules.Vfx;
using I2.Loc;
using UnityEngine;

sealed class GameEngine : IDisposable
{
	/// <summary>
	/// Set by the constructor; constructing a second GameEngine replaces both, along with the
	/// module dictionary.
	/// </summary>
	public static CoroutineRunner CoroutineRunner { get; private set; }
	public static CoroutineStopper CoroutineStopper { get; private set; }

	public static ScreenSleepTimeoutManager SleepTimeoutManager { get; private set; }

	public static Action OnChangeChineseContent;

	private static GameObject gameEngineGO;

	/// <summary>
	/// Keyed by interface type, not concrete type, so lookups must use the interface, e.g.
	/// Module&lt;IUIModule&gt;(); Dictionary.Add throws if an interface is registered twice.
	/// </summary>
	private static Dictionary<Type, IBaseModule> modules;

	private CheatInfo toggleChineseVersionCheat;

	public GameEngine()
	{
		gameEngineGO = new GameObject("GameEngine");
		GameObject.DontDestroyOnLoad(gameEngineGO);
		CoroutineComponent coroutineComponent = gameEngineGO.AddComponent<CoroutineComponent>();
		CoroutineRunner = new CoroutineRunner(coroutineComponent.StartCoroutine);
		CoroutineStopper = new CoroutineStopper(coroutineComponent.StopCoroutine);
		modules = new Dictionary<Type, IBaseModule>();
	}

	/// <summary>
	/// Disposes each registered module in dictionary enumeration order; the dictionary and the
	/// persistent GameObject are left as they are.
	/// </summary>
	public void Dispose()
	{
		foreach (IBaseModule module in modules.Values)
		{
			module.Dispose();
		}
	}

	/// <summary>
	/// The component lands on the persistent GameObject, so it survives scene loads; the
	/// constructor must have run first.
	/// </summary>
	public static T AddComponent<T>() where T : Component
	{
		return gameEngineGO.AddComponent<T>();
	}

	/// <summary>
	/// False before the constructor runs and until the first module is added during Initialize.
	/// </summary>
	public static bool HasModules
	{
		get { return modules != null && modules.Count > 0; }
	}

	/// <summary>
	/// A missing type is logged and then the indexer on the return line throws
	/// KeyNotFoundException; a wrongly typed entry is logged and the cast then throws
	/// InvalidCastException.
	/// </summary>
	public static T Module<T>() where T : IBaseModule
	{
		Type moduleType = typeof(T);
		if (!modules.ContainsKey(moduleType))
		{
			Debug.LogErrorFormat("Requested module type {0} doesn't exists", moduleType.Name);
		}
		else if (!(modules[typeof(T)] is T))
		{
			Debug.LogErrorFormat("Registered module for request type {0} as an invalid type", moduleType.Name);
		}

		return (T)modules[typeof(T)];
	}

	/// <summary>
	/// The object passed must carry a ScreenSleepTimeoutManager, or SleepTimeoutManager ends up
	/// null; the returned Coroutine lets the caller yield until startup finishes.
	/// </summary>
	public Coroutine Initialize(IUpdateProcess gameUpdateProcess,  Animator splashAnimator, GameObject sleepTimeoutObject)
	{
		SleepTimeoutManager = sleepTimeoutObject.GetComponent<ScreenSleepTimeoutManager>();

		return CoroutineRunner.Invoke(this.Initialize_Internal(gameUpdateProcess, splashAnimator));
	}

	private IEnumerator Initialize_Internal(IUpdateProcess gameUpdateProcess, Animator splashAnimator)
	{
		//Set Framerate
		Application.targetFrameRate = 30;
		// Resources.Load returns null when the asset is absent, and the config reads below would
		// then throw.
		GameConfig gameConfig = Resources.Load<GameConfig>("GameConfig");

		//INITIALIZE MODULES
		AssetBundleModule assetBundleModule = new AssetBundleModule(gameUpdateProcess);
		// Registered and awaited before the others are constructed, so the remaining modules are
		// only created after its Initialize has finished.
		modules.Add(typeof(IAssetBundleModule), assetBundleModule);
	    yield return assetBundleModule.Initialize();
		SaveModule saveModule = new SaveModule(gameConfig.SaveModuleConfig);
		modules.Add(typeof(ISaveModule), saveModule);

		UIModule uiModule = new UIModule(string.Empty);
		modules.Add(typeof(IUIModule), uiModule);

		SoundModule soundModule = new SoundModule(gameConfig.SoundModuleConfig);
		modules.Add(typeof(ISoundModule), soundModule);

		PoolModule poolModule = new PoolModule();
		modules.Add(typeof(IPoolModule), poolModule);

		VfxModule vfxModule = new VfxModule(gameConfig.VfxModuleConfig);
		modules.Add(typeof(IVfxModule), vfxModule);

		CheatModule cheatModule = new CheatModule(gameConfig.CheatModuleConfig);
		modules.Add(typeof(ICheatModule), cheatModule);

		CameraModule cameraModule = new CameraModule(gameConfig.CameraModuleConfig);
		modules.Add(typeof(ICameraModule), cameraModule);

		BluetoothConnectionModule bluetoothModule = new BluetoothConnectionModule(gameConfig.BluetoothModuleConfig);
		modules.Add(typeof(IBluetoothConnectionModule), bluetoothModule);

		TrainControllerModule trainModule = new TrainControllerModule(gameConfig.TrainModuleConfig);
		modules.Add(typeof(ITrainControllerModule), trainModule);

		GameModule gameModule = new GameModule(gameConfig.GameModuleConfig);
		modules.Add(typeof(IGameModule), gameModule);

		MinigameModule minigameModule = new MinigameModule(gameConfig.MinigameConfig);
		modules.Add(typeof(IMinigameModule), minigameModule);


		//SETUP MODULE EVENT DELEGATE
		foreach (KeyValuePair<Type, IBaseModule> module in modules)
		{
			// By this point every module is registered, so a module can look up another with
			// Module<T>() inside its Initialize.
			module.Value.Initialize();
		}

		// The saved sound setting applies from the start, as the settings prompt applies it.
		soundModule.SetVolumeModifier(ESoundType.Sfx, saveModule.SoundOn ? 100 : 0);

		//LANGUAGE
		string locale = MiscWrapper.GetLocaleCode();
		// An empty or null device locale falls back to "en".
		SetLanguageLocale(locale);

		// Languages without a code in the first localization source are disabled; this needs at
		// least one source to exist.
		var langToDisable = LocalizationManager.Sources[0].mLanguages.FindAll(x => string.IsNullOrEmpty(x.Code));
		foreach (var lang in langToDisable)
		{
			lang.SetEnabled(false);
		}

		//Cheats
		OptionDropdownCheatInfo cheatLanguage = new OptionDropdownCheatInfo("Set Language", "Language", GetLanguageLocales, SetLanguageLocaleCheat);
		// The dropdown lists codes from GetLanguageLocales and applies the chosen one through
		// SetLanguageLocaleCheat.
		Module<ICheatModule>().AddCheat(cheatLanguage);


		//First screen
		yield return null;

		// The permission prompt runs first; the API-level check then waits for that prompt to
		// finish closing.
		yield return AndroidPermissionRequest.CheckPermissions();

		yield return CheckAndroidApiLevel();

		SceneLoader.SceneLoaderSettings settings = new SceneLoader.SceneLoaderSettings();
		// Only the menu scene is listed as additive, and the active scene is unloaded; the views
		// are shown once loading finishes.
		settings.additives = new List<string>{Module<IGameModule>().Config.MenuSceneName};
		settings.loadingFinish = () =>
		{
			// The notification prompt is shown first on the Prompt layer, then the home screen on
			// the Main layer.
			Module<IUIModule>().ShowView(typeof(NotificationScreen), EViewLayer.Prompt, null);
			Module<IUIModule>().ShowView(typeof(HomeScreen), EViewLayer.Main, null);
		};
		settings.unloadCurrentActiveScene = true;

		yield return SceneLoader.LoadScene(settings);
	}

	private IEnumerator SplashOutro(Animator splashAnimator)
	{
		splashAnimator.SetTrigger("Outro");
		yield return new WaitForSeconds(2);
	}

	private List<string> GetLanguageLocales()
	{
		return LocalizationManager.GetAllLanguagesCode(true, true);
	}

	private void SetLanguageLocale(string locale)
	{
		// E.g. null or "" becomes "en"; any other value is used as given.
		locale = !string.IsNullOrEmpty(locale) ? locale : "en";

		LocalizationManager.CurrentLanguageCode = locale;
	}

	private void SetLanguageLocaleCheat(string locale)
	{
		// Unlike SetLanguageLocale, an empty code does nothing here instead of falling back to
		// "en".
		if (string.IsNullOrEmpty(locale))
			return;

		var language = LocalizationManager.GetLanguageFromCode(locale, true);
		// If no language name is found for the code, the current language stays as it is.
		if (!string.IsNullOrEmpty(language))
			LocalizationManager.SetLanguageAndCode(language, locale, false, false);
	}

	private IEnumerator CheckAndroidApiLevel()
	{
		int api = MiscWrapper.GetApiLevel();
		Debug.Log("Android API Level = " + api);

		// E.g. API 19 shows the unsupported-OS warning and waits; 21 or higher returns at once. In
		// both cases startup continues afterwards.
		if (api < 21)
		{
			var popupDone = false;
			// The permission prompt may still be closing, and a view in transition cannot be shown.
			while (Module<IUIModule>().IsTransitioning(typeof(GenericPrompt)))
			{
				yield return null;
			}
			Module<IUIModule>().ShowView(typeof(GenericPrompt), EViewLayer.Prompt,
				new GenericPromptViewInfo("Text Strings/Troubleshooting/UnsupportedAndroidOS/titleID",
										  "Text Strings/Troubleshooting/UnsupportedAndroidOS/txtID",
										  false,
										  true,
										  GenericPrompt.PopupType.Warning,
										  () =>
										  {
											  // Set by the prompt's continue callback; the loop
											  // below yields one frame at a time until then.
											  popupDone = true;
										  },
										  null));

			//wait for user to press continue
			while (!popupDone)
			{
				yield return null;
			}
		}
	}
}
