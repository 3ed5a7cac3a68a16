/*
 * Starts the game once, either when the configuration manager reports its final application
 * configuration or when a connectivity check gives up after five seconds; a ping that completes in
 * time only ends the check, and loading then waits for the configuration event. LoadGame uses
 * loadGame as a guard so that only the first trigger does anything: it initialises the downloader
 * and asset bundle plugins, spawns persistent helper objects and runs GameUpdate. GameUpdate reads
 * appconfig, runs the asset bundle update, constructs and initialises GameEngine with the update
 * process, and finally destroys the launcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LEGO.Core.Configuration;
using LEGO.Configuration.Data;
using Newtonsoft.Json;


using Torrotor.Unity.AssetBundle;
using Torrotor.Unity.AssetBundle.Updater;
using Torrotor.Unity.FileDownloader;
using Core.Config;
using Modules.AssetBundle;

public sealed class GameLauncher : MonoBehaviour
{
	[SerializeField]
	private GameObject analyticPrefab;
	[SerializeField]
	private GameObject fpsCounterPrefab;
	[SerializeField]
	private GameObject tachoCounterPrefab;
	[SerializeField]
	private GameObject gameVersionPrefab;
	[SerializeField]
	private GameObject sleepTimeoutManagerPrefab;

	[SerializeField]
	private Animator splashAnimator;

	private IConfig config;
	private GameObject sleepTimeoutObject;

	/// <summary>
	/// Set once LoadGame has run, so a later configuration event or timeout returns early.
	/// </summary>
	private bool loadGame;
	/// <summary>
	/// Seconds the ping may take before LoadGame is forced.
	/// </summary>
	private float initTimeout = 5f;

	public void OnFinalApplicationConfigurationLoaded(ApplicationConfiguration configuration)
	{
		Debug.Log("LEGO FinalApplicationConfigurationLoaded");
		LoadGame();
	}

	public void Awake()
	{
		LegoRoot.Instance.configurationManager.FinalApplicationConfigurationLoaded += OnFinalApplicationConfigurationLoaded;

		Debug.Log("Persistent path: " + Application.persistentDataPath);
		Debug.Log("StreamingAsset path: " + Application.streamingAssetsPath);

		// The launcher must outlive scene loads until GameUpdate destroys it.
		DontDestroyOnLoad(this.gameObject);

		StartCoroutine(CheckConnection());
	}

	private IEnumerator CheckConnection()
	{
		var startTime = Time.timeSinceLevelLoad;
		Ping ping = new Ping("8.8.8.8");

		while (true)
		{
			// A finished ping that reports -1 does not count, so the loop keeps waiting until the
			// timeout.
			if (ping.isDone && ping.time != -1)
			{
				Debug.Log("CheckConnection: Ping is done, time: " + ping.time);
				break;
			}

			// E.g. a check started at 0.5 s forces loading once timeSinceLevelLoad passes 5.5 s.
			if (Time.timeSinceLevelLoad - startTime > initTimeout)
			{
				LoadGame();
				Debug.Log("FallBack load game after timeout");
				break;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	private void LoadGame()
	{
		if (loadGame)
			return;
		Debug.Log("Version: " + Application.version + "[r." + VersionUtil.Revision + "]");

		FileDownloaderPlugin.Init(Debug.unityLogger, 4);
		AssetBundlePlugin.Init(CoroutineComponent.Instance.StartCoroutine, new AssetBundleDownloader(), Debug.unityLogger);

		loadGame = true;
		Instantiate(analyticPrefab);
		sleepTimeoutObject = Instantiate(sleepTimeoutManagerPrefab);
		DontDestroyOnLoad(sleepTimeoutObject);

		StartCoroutine(GameUpdate());

		GameObject fpsCounterGo = Instantiate(fpsCounterPrefab);
		DontDestroyOnLoad(fpsCounterGo);

		GameObject gameVersionGo = Instantiate(gameVersionPrefab);
		DontDestroyOnLoad(gameVersionGo);
	}

	private IEnumerator GameUpdate()
	{
		config = GetEffectiveConfig();

		// Compared exactly and case-sensitively; AppConfig lowercases only the keys, so a value
		// such as "Dev" keeps the cached bundles.
		if (config.Environment == "dev")
		{// force to initiate redownloading, special hack
			if (Directory.Exists(Application.persistentDataPath + @"/AssetBundles"))
			{
				Directory.Delete(Application.persistentDataPath + @"/AssetBundles", true);
			}
		}

		// Environment and version come straight from appconfig and stay null when those keys are
		// absent.
		IUpdateProcess gameUpdateProcess = AssetBundlePlugin.Instance.StartUpdating
			   (Application.streamingAssetsPath,
				config.Environment,
				config.GameVersion,
				true);

		yield return gameUpdateProcess.Coroutine;
		// Any code other than success logs each error and throws, ending this coroutine, so
		// GameEngine is never created.
		if (gameUpdateProcess.Code != GameUpdateCode.success)
		{
			Debug.LogError(gameUpdateProcess.Code);
			foreach (var error in gameUpdateProcess.Errors)
			{
				Debug.LogException(error);
			}
			throw new Exception();
		}

		// Created only after a successful update; the update process is handed on to the asset
		// bundle module.
		GameEngine gameEngine = new GameEngine();
		yield return gameEngine.Initialize(gameUpdateProcess, splashAnimator, sleepTimeoutObject);

		GameObject tachoGo = Instantiate(tachoCounterPrefab);
		DontDestroyOnLoad(tachoGo);

		// The launcher is destroyed only after engine startup completes; unreferenced assets are
		// then released.
		Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
	}

	private IConfig GetEffectiveConfig()
	{
		IConfig selectedConfig;

		// Missing appconfig throws inside GameUpdate, which stops startup before any update
		// begins.
		TextAsset configFile = Resources.Load<TextAsset>("appconfig");
		if (configFile)
		{
			selectedConfig = new AppConfig(configFile.text);
		}
		else
		{
			throw new Exception("Missing appconfig file");
		}

		return selectedConfig;
	}
}
