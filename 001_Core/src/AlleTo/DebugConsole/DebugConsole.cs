/*
 * Adds an in-game IMGUI console to a Unity app. It records every log message Unity reports, with a
 * stack trace for each, and shows them in a draggable full-screen window. The window also has a
 * scene hierarchy browser that can edit transforms, a device info and tools page, and a list of
 * stored preferences. One instance survives scene loads: Awake keeps the first one and subscribes
 * HandleLog, and Update toggles the window from a key chord or a four-finger touch. OnGUI draws
 * the window, and MainWindow sends each frame to the page of the selected toolbar tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlleTo.DebugConsole
{
	public class DebugConsole : MonoBehaviour
	{
		/// <summary>
		/// Names the four toolbar tabs in the same order as toolBar. MainWindow picks the page by
		/// comparing selected with the plain integers 0 to 3, not with these values.
		/// </summary>
		public enum DebugMode
		{
			LOG,
			SCENE_OBJECTS,
			MISCS,
			PLAYER_PREFS
		}

		/// <summary>
		/// Cache for Instance. It is filled lazily and is separate from the started flag that Awake
		/// uses.
		/// </summary>
		private static DebugConsole instance;

		/// <summary>
		/// Hides only the per-entry stack labels in NormalMode. TextMode and the email body still
		/// include the stack traces.
		/// </summary>
		public static bool HideStackTrace { get; set; }

		public static DebugConsole Instance
		{
			get
			{
				// FindObjectOfType returns null when no console exists. The cache then stays null,
				// and the next access searches again.
				if (DebugConsole.instance == null)
				{
					DebugConsole.instance = (DebugConsole)UnityEngine.Object.FindObjectOfType(typeof(DebugConsole));
				}

				return DebugConsole.instance;
			}
		}

		private void Awake()
		{
			// started is static and is never reset, so every console created after the first one
			// destroys its own GameObject. That duplicate never subscribed, so its OnDestroy
			// removes nothing. A delegate built on a different target does not match the first
			// instance's handler.
			if (DebugConsole.started)
			{
				this.DestroyInstance();
			}
			else
			{
				// From here on, each message Unity logs goes through HandleLog, including messages
				// logged while the window is hidden.
				Application.logMessageReceived += new Application.LogCallback(HandleLog);
				DebugConsole.started = true;
				this.oldTimeScale = Time.timeScale;
				// Keeps the console and its collected log alive across scene loads, including
				// loads started from the Miscs page.
				UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			}
		}

		private void DestroyInstance()
		{
			Debug.LogWarning("Destroying DebugConsole");
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private void Start()
		{
			// Start runs after Awake on the instance that survived, so the device log is cleared
			// once per app session.
			this.ClearLog();
			this.timeA = Time.timeSinceLevelLoad;
		}

		protected virtual void Update()
		{
			// Each moving touch inside the window adds a fixed step to the scroll offset, so two
			// moving fingers scroll twice as fast. Touch scrolling is off while move mode is on.
			for (int i = 0; i < Input.touches.Length; i++)
			{
				if (!this.moveWindow)
				{
					if (Input.touches[i].phase == TouchPhase.Moved)
					{
						if (this.windowRect.Contains(Input.touches[i].position))
						{
							// The step depends only on the sign of the drag, not its size. At 1000
							// px/s and a 0.016 s frame it is 16 px, up for an upward drag and down
							// for a downward one.
							this.scrollPos += Vector2.up * this.scrollSpeed * Time.unscaledDeltaTime * ((Input.touches[i].deltaPosition.y < 0f) ? -1f : 1f);
						}
					}
				}
			}

			// Opens with Ctrl or Cmd plus Shift plus D, or with four or more fingers. Both
			// gestures stay held for many frames, so canActivate is cleared for one second of real
			// time, which also passes while the console has paused the game, to stop the console
			// toggling every frame.
			if (this.canActivate && ((Input.GetKey(KeyCode.D) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand)) && Input.GetKey(KeyCode.LeftShift)) || Input.touches.Length >= 4))
			{
				this.canActivate = false;
				base.StartCoroutine(this.ResetCanActivate());
				this.Activate();
			}

			// Counts frames inside a window of one second of level time. In the frame that passes
			// one second, lastFPS gets the count plus that frame. For example, 59 frames counted
			// and then one crossing frame gives 60, and the window restarts.
			if (Time.timeSinceLevelLoad - this.timeA <= 1f)
			{
				this.fps++;
			}
			else
			{
				this.lastFPS = this.fps + 1;
				this.timeA = Time.timeSinceLevelLoad;
				this.fps = 0;
			}
		}

		private void OnDestroy()
		{
			// Removes this instance's own handler. This matters when the surviving console is
			// destroyed, so Unity stops calling into a destroyed object.
			Application.logMessageReceived -= new Application.LogCallback(HandleLog);
		}

		private IEnumerator ResetCanActivate()
		{
			yield return new WaitForSecondsRealtime(1f);
			// Re-enables the open gesture after one unscaled second, so a held chord or a held
			// four-finger touch toggles the window once and not every frame.
			this.canActivate = true;
		}

		private void HandleLog(string logString, string stackTrace, LogType type)
		{
			// outputs and stackTraces are parallel lists. Entry i of one belongs to entry i of the
			// other, so every add and every clear must touch both.
			this.outputs.Add(new KeyValuePair<string, LogType>(logString, type));
			// Unity can deliver an empty stack trace, for example when stack trace logging is off
			// for that log type. A managed trace is then captured here instead.
			if (string.IsNullOrEmpty(stackTrace))
			{
				var s = new System.Diagnostics.StackTrace();
				var stackStr = s.ToString();
				var stacks = stackStr.Split('\n');
				var str = string.Empty;
				var start = false;
				for (int i = 0; i < stacks.Length; i++)
				{
					if (start)
						str += stacks[i] + "\n";
					else
					{
						// Frames are dropped up to and including the first line that contains
						// "Debug.Log", and that text also matches Debug.LogWarning and
						// Debug.LogError. If the trace is "HandleLog / Debug.LogError / Game.Foo",
						// only "Game.Foo" is kept.
						if (stacks[i].Contains("Debug.Log"))
							start = true;	
					}
				}

				// If no line matched, the whole captured trace is stored, so an entry always gets
				// a trace string.
				this.stackTraces.Add(string.IsNullOrEmpty(str) ? stackStr : str);
				return;
			}

			this.stackTraces.Add(stackTrace);
		}

		private void OnGUI()
		{
			if (activated)
			{
				// An empty button with an unstyled GUIStyle draws nothing and covers the same
				// rectangle as the window.
				GUI.Button(this.windowRect, string.Empty, new GUIStyle());
				// The window id -1111 must match the FocusWindow and BringWindowToFront calls
				// below. Dragging in move mode changes windowRect inside MainWindow, and
				// GUI.Window returns it here.
				this.windowRect = GUI.Window(-1111, this.windowRect, new GUI.WindowFunction(this.MainWindow), string.Empty);
				GUI.FocusWindow(-1111);
				GUI.BringWindowToFront(-1111);
			}

			if (this.showStats)
			{
				// The stats labels are drawn even when the window is closed. They are toggled from
				// the Miscs page.
				GUI.Label(this.fpsRect, "FPS: " + this.lastFPS + " / " + Application.targetFrameRate);
				GUI.Label(this.timeRect, "TSLL: " + Time.timeSinceLevelLoad.ToString("0.00"));
				GUI.Label(this.timeSSRect, "TSS: " + Time.realtimeSinceStartup.ToString("0.00"));
				GUI.Label(this.resolutionRect, "Res: " + Screen.currentResolution.width + " / " + Screen.currentResolution.height + " --- Size: " + Screen.width + " / " + Screen.height);
			}
		}

		public void Activate()
		{
			// activated is static, so IsActivated reports the state of whichever instance toggled
			// it.
			DebugConsole.activated = !DebugConsole.activated;
			// useGUILayout follows visibility, so the layout pass for this behaviour is skipped
			// while the window is hidden.
			base.useGUILayout = DebugConsole.activated;
			// Each toggle puts the window back to full screen and undoes any move.
			this.ResetWindowRect();
		}

		public void ResetWindowRect()
		{
			this.windowRect = this.defaultWindowRect;
		}

		public static bool IsActivated()
		{
			return DebugConsole.activated;
		}

		private void MainWindow(int windowID)
		{
			// Styles are rebuilt on every call. Text is 26 pt on screens taller than 800 px and 16
			// pt otherwise.
			GUI.enabled = DebugConsole.activated;
			this.warningStyle = new GUIStyle();
			this.normalStyle = new GUIStyle();
			this.errorStyle = new GUIStyle();
			this.stackStyle = new GUIStyle();
			this.disableStyle = new GUIStyle();
			this.disableStyle.fontStyle = FontStyle.Normal;
			this.disableStyle.fontSize = ((Screen.height > 800) ? 26 : 16);
			this.disableStyle.normal.textColor = (this.disableStyle.hover.textColor = Color.grey);
			this.stackStyle.fontStyle = FontStyle.Normal;
			this.stackStyle.fontSize = ((Screen.height > 800) ? 26 : 16);
			this.stackStyle.normal.textColor = (this.stackStyle.hover.textColor = Color.white);
			this.warningStyle.fontStyle = FontStyle.Bold;
			this.warningStyle.fontSize = ((Screen.height > 800) ? 26 : 16);
			this.warningStyle.normal.textColor = (this.warningStyle.hover.textColor = new Color(1f, 100f / 255f, 0f));
			this.normalStyle.fontStyle = FontStyle.Bold;
			this.normalStyle.fontSize = ((Screen.height > 800) ? 26 : 16);
			this.normalStyle.normal.textColor = (this.normalStyle.hover.textColor = Color.white);
			this.errorStyle.fontStyle = FontStyle.Bold;
			this.errorStyle.fontSize = ((Screen.height > 800) ? 26 : 16);
			this.errorStyle.normal.textColor = (this.errorStyle.hover.textColor = Color.red);
			this.buttonStyle = new GUIStyle("button");
			this.buttonStyle.fontSize = this.normalStyle.fontSize;
			if (Screen.height > 800)
			{
				// On tall screens the Move and X buttons move down to y = 70, below the larger
				// toolbar text.
				this.disableBtn.y = (this.moveBtn.y = 70f);
			}

			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			var prevSelected = selected;
			this.selected = GUILayout.Toolbar(this.selected, this.toolBar, this.buttonStyle, new GUILayoutOption[0]);
			// scrollPos is shared by every page, so it is reset to the top when the tab changes.
			if (prevSelected != this.selected)
			{
				this.scrollPos = Vector2.zero;
			}

			GUILayout.EndHorizontal();
			if (GUI.Button(this.moveBtn, this.moveWindow ? "Moving" : "Move", this.buttonStyle))
			{
				this.moveWindow = !this.moveWindow;
			}

			if (GUI.Button(this.disableBtn, "X", this.buttonStyle))
			{
				// X only flips the static flag. useGUILayout and windowRect keep their values
				// until Activate runs again.
				activated = !activated;
			}

			if (this.moveWindow)
			{
				// The window follows the mouse by the change since the last call. Screen y grows
				// upward and GUI y grows downward, so y is subtracted. A move from (100,500) to
				// (110,480) shifts the window 10 right and 20 down.
				this.windowRect.x = this.windowRect.x + (Input.mousePosition.x - this.oldMousePos.x);
				this.windowRect.y = this.windowRect.y - (Input.mousePosition.y - this.oldMousePos.y);
			}

			if (selected == 0)
			{
				if (!this.copyMode)
				{
					this.NormalMode();
				}
				else
				{
					this.TextMode();
				}
			}
			else if (selected == 2)
			{
				this.ShowMiscs();
			}
			else if (selected == 1)
			{
				this.ShowGameObjects();
			}
			else if (selected == 3)
			{
				ShowPlayerPrefs();
			}

			// This is updated on every call, so the next call measures movement only from this
			// point.
			this.oldMousePos = Input.mousePosition;
		}

		private void NormalMode()
		{
			GUILayout.Space(40f);
			this.ShowMailSettings();
			this.scrollPos = GUILayout.BeginScrollView(this.scrollPos, new GUILayoutOption[0]);
			// The filter is either everything (showAll) or only entries whose type equals log. The
			// index i is reused for stackTraces because the two lists are parallel.
			for (int i = 0; i < this.outputs.Count; i++)
			{
				if (!this.showAll)
				{
					if (this.outputs[i].Value != this.log)
					{
						continue;
					}
				}

				// Log entries use white, Warning uses orange, and Error uses red. Any other type,
				// such as Assert or Exception, falls through to the orange warning style.
				GUILayout.Label(this.outputs[i].Key, (this.outputs[i].Value == LogType.Log) ? this.normalStyle : ((this.outputs[i].Value == LogType.Warning) ? this.warningStyle : ((this.outputs[i].Value == LogType.Error) ? this.errorStyle : this.warningStyle)), new GUILayoutOption[0]);
				if (!HideStackTrace)
				{
					GUILayout.Label(this.stackTraces[i], this.stackStyle, new GUILayoutOption[0]);
				}
			}

			GUILayout.EndScrollView();
			GUILayout.Space(40f);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			// buttonStyle is one shared object that is recoloured before each button. All, Clear,
			// Edit and Pause keep the Normals colours, and only their font style is set back.
			this.buttonStyle.fontStyle = this.errorStyle.fontStyle;
			this.buttonStyle.normal.textColor = this.errorStyle.normal.textColor;
			this.buttonStyle.hover.textColor = this.errorStyle.hover.textColor;
			if (GUILayout.Button("Errors", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.log = LogType.Error;
				this.showAll = false;
			}

			this.buttonStyle.fontStyle = this.warningStyle.fontStyle;
			this.buttonStyle.normal.textColor = this.warningStyle.normal.textColor;
			this.buttonStyle.hover.textColor = this.warningStyle.hover.textColor;
			if (GUILayout.Button("Warnings", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.log = LogType.Warning;
				this.showAll = false;
			}

			this.buttonStyle.fontStyle = this.normalStyle.fontStyle;
			this.buttonStyle.normal.textColor = this.normalStyle.normal.textColor;
			this.buttonStyle.hover.textColor = this.normalStyle.hover.textColor;
			if (GUILayout.Button("Normals", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.log = LogType.Log;
				this.showAll = false;
			}

			this.buttonStyle.fontStyle = FontStyle.Normal;
			if (GUILayout.Button("All", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.showAll = true;
			}

			if (GUILayout.Button("Clear", this.buttonStyle, new GUILayoutOption[0]))
			{
				// Both parallel lists are emptied together so their indices stay aligned.
				this.outputs.Clear();
				this.stackTraces.Clear();
			}

			if (GUILayout.Button("Edit", this.buttonStyle, new GUILayoutOption[0]))
			{
				// Swaps to TextMode, which shows the same filtered entries as a single text area
				// that can be selected.
				this.copyMode = !this.copyMode;
			}

			if (GUILayout.Button("Pause", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.TogglePause();
			}

			GUILayout.EndHorizontal();
		}

		private void TextMode()
		{
			GUILayout.Space(40f);
			this.ShowMailSettings();
			this.scrollPos = GUILayout.BeginScrollView(this.scrollPos, new GUILayoutOption[0]);
			// The text is rebuilt from the lists on every call. The value TextArea returns is
			// ignored, so edits in the area never reach the log.
			this.displayedString = string.Empty;
			for (int i = 0; i < this.outputs.Count; i++)
			{
				if (!this.showAll)
				{
					if (this.outputs[i].Value != this.log)
					{
						continue;
					}
				}

				// Each entry becomes the message, a newline, its stack trace, and a blank line.
				// SendMail uses the same layout.
				this.displayedString = this.displayedString + this.outputs[i].Key + "\n" + this.stackTraces[i] + "\n\n";
			}

			GUILayout.TextArea(this.displayedString, new GUILayoutOption[]
			{
				GUILayout.ExpandWidth(false),
				GUILayout.ExpandHeight(true)
			});
			GUILayout.EndScrollView();
			GUILayout.Space(40f);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			this.buttonStyle.fontStyle = this.errorStyle.fontStyle;
			this.buttonStyle.normal.textColor = this.errorStyle.normal.textColor;
			this.buttonStyle.hover.textColor = this.errorStyle.hover.textColor;
			if (GUILayout.Button("Errors", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.log = LogType.Error;
				this.showAll = false;
			}

			this.buttonStyle.fontStyle = this.warningStyle.fontStyle;
			this.buttonStyle.normal.textColor = this.warningStyle.normal.textColor;
			this.buttonStyle.hover.textColor = this.warningStyle.hover.textColor;
			if (GUILayout.Button("Warnings", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.log = LogType.Warning;
				this.showAll = false;
			}

			this.buttonStyle.fontStyle = this.normalStyle.fontStyle;
			this.buttonStyle.normal.textColor = this.normalStyle.normal.textColor;
			this.buttonStyle.hover.textColor = this.normalStyle.hover.textColor;
			if (GUILayout.Button("Normals", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.log = LogType.Log;
				this.showAll = false;
			}

			this.buttonStyle.fontStyle = FontStyle.Normal;
			if (GUILayout.Button("All", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.showAll = true;
			}

			if (GUILayout.Button("Clear", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.outputs.Clear();
				this.stackTraces.Clear();
			}

			// View swaps back to the styled list of NormalMode.
			if (GUILayout.Button("View", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.copyMode = !this.copyMode;
			}

			if (GUILayout.Button("Pause", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.TogglePause();
			}

			GUILayout.EndHorizontal();
		}

		/// <summary>
		/// Pause in either log view really changes Time.timeScale. It saves the current scale and
		/// restores it on the second press.
		/// </summary>
		private void TogglePause()
		{
			if (this.pause)
			{
				Time.timeScale = this.oldTimeScale;
				this.pause = false;
			}
			else
			{
				this.oldTimeScale = Time.timeScale;
				Time.timeScale = 0f;
				this.pause = true;
			}
		}

		private void ShowMiscs()
		{
			GUILayout.Space(40f);
			this.buttonStyle.fontStyle = this.normalStyle.fontStyle;
			this.buttonStyle.normal.textColor = this.normalStyle.normal.textColor;
			this.buttonStyle.hover.textColor = this.normalStyle.hover.textColor;
			// Shows the values SystemInfo and Application report for this device. SendMail puts
			// the same block at the top of the email body.
			GUILayout.Label(string.Concat(new object[]
			{
				"DeviceModel: ",
				SystemInfo.deviceModel,
				"\nDeviceOS: ",
				SystemInfo.operatingSystem,
				"\nDeviceProcessor: ",
				SystemInfo.processorType,
				"\nDeviceProcessorCount: ",
				SystemInfo.processorCount,
				"\nDeviceSystemMemory: ",
				SystemInfo.systemMemorySize,
				" MB\nGraphicsDeviceName: ",
				SystemInfo.graphicsDeviceName,
				"\nGraphicsDeviceType: ",
				SystemInfo.graphicsDeviceType,
				"\nGraphicsDeviceVersion: ",
				SystemInfo.graphicsDeviceVersion,
				"\nGraphicsMemory: ",
				SystemInfo.graphicsMemorySize,
				" MB\nSystem Language: ",
				Application.systemLanguage
			}), new GUILayoutOption[0]);
			GUILayout.Space(20f);
			if (GUILayout.Button("Delete PlayerPrefs", this.buttonStyle, new GUILayoutOption[0]))
			{
				// Deletes every stored preference at once.
				PlayerPrefs.DeleteAll();
			}

			GUILayout.Space(20f);
			if (GUILayout.Button("Clear App Cache", this.buttonStyle, new GUILayoutOption[0]))
			{
				Caching.ClearCache();
			}

			GUILayout.Space(20f);
			// Toggles the stats overlay that OnGUI draws outside the window.
			if (GUILayout.Button(this.showStats ? "Hide Stats" : "Show Stats", this.buttonStyle, new GUILayoutOption[0]))
			{
				this.showStats = !this.showStats;
			}

			GUILayout.Space(20f);
			if (GUILayout.Button("Reload Current Scene", this.buttonStyle, new GUILayoutOption[0]))
			{
				// Reloads the scene by its current index. The console survives this because of
				// DontDestroyOnLoad in Awake.
				Application.LoadLevel(Application.loadedLevel);
			}

			GUILayout.Space(10f);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			GUILayout.Label("Load Scene By Name:", new GUILayoutOption[0]);
			this.sceneToLoad = GUILayout.TextField(this.sceneToLoad, new GUILayoutOption[0]);
			// The Load button appears only while the name field holds text.
			if (!string.IsNullOrEmpty(this.sceneToLoad))
			{
				if (GUILayout.Button("Load", this.buttonStyle, new GUILayoutOption[0]))
				{
					Application.LoadLevel(this.sceneToLoad);
				}
			}

			GUILayout.EndHorizontal();
			GUILayout.Space(10f);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			GUILayout.Label("Load Scene By Number:", new GUILayoutOption[0]);
			string sceneNumberText = this.sceneToLoadInt.ToString();
			try
			{
				// If the text does not parse, for example when it is empty or contains letters,
				// int.Parse throws. sceneToLoadInt then keeps its previous value, so the field
				// shows that number again next frame and the Load button is skipped for this call.
				this.sceneToLoadInt = int.Parse(GUILayout.TextField(sceneNumberText, new GUILayoutOption[0]));
				// The default -1 hides the Load button until a non-negative number is entered.
				if (this.sceneToLoadInt >= 0)
				{
					if (GUILayout.Button("Load", this.buttonStyle, new GUILayoutOption[0]))
					{
						Application.LoadLevel(this.sceneToLoadInt);
					}
				}
			}
			catch (Exception)
			{
			}

			GUILayout.EndHorizontal();
		}

		private void SendMail()
		{
			string logText = string.Empty;
			// Log text is collected only on the Logs tab, with the same filter as the views. Mail
			// is sent only from that tab's header.
			if (this.selected == 0)
			{
				for (int i = 0; i < this.outputs.Count; i++)
				{
					if (!this.showAll)
					{
						if (this.outputs[i].Value != this.log)
						{
							continue;
						}
					}

					logText = logText + this.outputs[i].Key + "\n";
					logText = logText + this.stackTraces[i] + "\n\n";
				}
			}

			// Nothing opens unless there is at least one matching entry and an address has been
			// typed.
			if (!string.IsNullOrEmpty(logText) && !string.IsNullOrEmpty(this.email))
			{
				string deviceInfo = string.Concat(new object[]
				{
					"DeviceModel: ",
					SystemInfo.deviceModel,
					"\nDeviceOS: ",
					SystemInfo.operatingSystem,
					"\nDeviceProcessor: ",
					SystemInfo.processorType,
					"\nDeviceProcessorCount: ",
					SystemInfo.processorCount,
					"\nDeviceSystemMemory: ",
					SystemInfo.systemMemorySize,
					" MB\nGraphicsDeviceName: ",
					SystemInfo.graphicsDeviceName,
					"\nGraphicsDeviceType: ",
					SystemInfo.graphicsDeviceType,
					"\nGraphicsDeviceVersion: ",
					SystemInfo.graphicsDeviceVersion,
					"\nGraphicsMemory: ",
					SystemInfo.graphicsMemorySize,
					" MB\nSystem Language: ",
					Application.systemLanguage,
					"\n"
				});
				string subject = this.EscapeURL("AppDebug - " + Application.productName);
				string body = this.EscapeURL(deviceInfo + "\n----------------------------\n" + logText + "\n----------------------------\n");
				// Hands a mailto link to the platform, which opens the user's mail app with the
				// subject and body already filled in.
				Application.OpenURL("mailto:" + this.email + "?subject=" + subject + "&body=" + body);
			}
		}

		private string EscapeURL(string url)
		{
			return WWW.EscapeURL(url).Replace("+", "%20");
		}

		private void ResetCanSendMail()
		{
			// Called by name through Invoke in ShowMailSettings. Renaming this method would
			// quietly stop the send button from working again.
			this.canSendMail = true;
		}

		private void ShowMailSettings()
		{
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			GUILayout.Label("Email: ", new GUILayoutOption[]
			{
				GUILayout.Height(70f)
			});
			this.email = GUILayout.TextField(this.email, new GUILayoutOption[]
			{
				GUILayout.Height(70f)
			});
			this.buttonStyle.fontStyle = this.normalStyle.fontStyle;
			this.buttonStyle.normal.textColor = this.normalStyle.normal.textColor;
			this.buttonStyle.hover.textColor = this.normalStyle.hover.textColor;
			// A press while canSendMail is false is ignored. The flag is cleared first and set
			// again after mailDelay seconds, so one press opens one email even if the app keeps
			// handling input.
			if (GUILayout.Button("Send email", this.buttonStyle, new GUILayoutOption[]
			{
				GUILayout.Height(70f)
			}) && this.canSendMail)
			{
				this.canSendMail = false;
				Invoke("ResetCanSendMail", this.mailDelay);
				this.SendMail();
			}

			GUILayout.EndHorizontal();
		}

		private void ShowGameObjects()
		{
			// A new snapshot is taken on every call. FindObjectsOfType returns only active
			// objects, hence the warning label.
			this.gos = (UnityEngine.GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.GameObject));
			// A selected object destroyed since, e.g. by a scene load, leaves the path with its
			// children.
			this.parents.RemoveAll(go => go == null);
			GUILayout.Space(40f);
			GUILayout.Label("Won't find disabled objects at root of scenes", this.warningStyle, new GUILayoutOption[0]);
			this.scrollPos = GUILayout.BeginScrollView(this.scrollPos, new GUILayoutOption[0]);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			this.buttonStyle.fontStyle = this.normalStyle.fontStyle;
			this.buttonStyle.normal.textColor = this.normalStyle.normal.textColor;
			this.buttonStyle.hover.textColor = this.normalStyle.hover.textColor;
			this.greyStyle = new GUIStyle(this.buttonStyle);
			this.greyStyle.normal.textColor = Color.grey;
			this.greyStyle.hover.textColor = Color.grey;
			this.selectionStyle = new GUIStyle(this.buttonStyle);
			this.selectionStyle.normal.textColor = Color.green;
			this.selectionStyle.hover.textColor = Color.green;
			// The first column lists root objects, labelled "name:childCount". Pressing one starts
			// a new selection path with that object as its root.
			for (int i = 0; i < this.gos.Length; i++)
			{
				if (this.gos[i].transform.parent == null)
				{
					if (GUILayout.Button(this.gos[i].name + ":" + this.gos[i].transform.childCount, (this.parents.Count > 0 && this.gos[i] == this.parents[0]) ? this.selectionStyle : this.buttonStyle, new GUILayoutOption[0]))
					{
						this.parents.Clear();
						this.parents.Add(this.gos[i]);
						this.SetText(this.gos[i]);
					}
				}
			}

			GUILayout.EndVertical();
			// parents is the selection path: parents[0] is a root, and each next entry is a child
			// of the one before it. Column j lists the children of parents[j].
			for (int j = 0; j < this.parents.Count; j++)
			{
				int childCount = this.parents[j].transform.GetChildCount();
				GUILayout.BeginVertical(new GUILayoutOption[0]);
				for (int k = 0; k < childCount; k++)
				{
					UnityEngine.Transform child = this.parents[j].transform.GetChild(k);
					// The child that is next on the path is green. Other children are grey when
					// inactive and use the normal style otherwise.
					if (GUILayout.Button(child.name + ":" + child.childCount, ((j + 1) < this.parents.Count && this.parents[j + 1] == child.gameObject) ? this.selectionStyle : (child.gameObject.active ? this.buttonStyle : this.greyStyle), new GUILayoutOption[0]))
					{
						if ((j + 1) < this.parents.Count)
						{
							// Pressing a child in column j cuts the path after j and then appends
							// that child. For a path [A, B, C], pressing child D of A gives [A,
							// D].
							this.parents.RemoveRange(j + 1, this.parents.Count - (j + 1));
						}

						this.parents.Add(child.gameObject);
						this.SetText(child.gameObject);
					}
				}
				GUILayout.EndVertical();
			}

			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();
			if (this.parents.Count > 0)
			{
				// The flag is reset here, so only controls drawn below can trigger the write-back
				// further down, and earlier buttons or fields cannot.
				GUI.changed = false;
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				GUILayout.Label("Position:", new GUILayoutOption[0]);
				this.posX = GUILayout.TextField(this.posX, new GUILayoutOption[0]);
				this.posY = GUILayout.TextField(this.posY, new GUILayoutOption[0]);
				this.posZ = GUILayout.TextField(this.posZ, new GUILayoutOption[0]);
				bool wasLocal = this.localPos;
				this.localPos = GUILayout.Toggle(this.localPos, "Local?", new GUILayoutOption[0]);
				// Switching between local and world space reloads the fields from the object in
				// the new space. The toggle also marks GUI.changed, so the reloaded values are
				// written back in the same frame.
				if (this.localPos != wasLocal)
				{
					this.SetText(this.parents[this.parents.Count - 1]);
				}

				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				GUILayout.Label("Euler:", new GUILayoutOption[0]);
				this.rotX = GUILayout.TextField(this.rotX, new GUILayoutOption[0]);
				this.rotY = GUILayout.TextField(this.rotY, new GUILayoutOption[0]);
				this.rotZ = GUILayout.TextField(this.rotZ, new GUILayoutOption[0]);
				wasLocal = this.localRot;
				this.localRot = GUILayout.Toggle(this.localRot, "Local?", new GUILayoutOption[0]);
				if (this.localRot != wasLocal)
				{
					this.SetText(this.parents[this.parents.Count - 1]);
				}

				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				GUILayout.Label("LocalScale:", new GUILayoutOption[0]);
				this.localScaleX = GUILayout.TextField(this.localScaleX, new GUILayoutOption[0]);
				this.localScaleY = GUILayout.TextField(this.localScaleY, new GUILayoutOption[0]);
				this.localScaleZ = GUILayout.TextField(this.localScaleZ, new GUILayoutOption[0]);
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);

				// The last entry of parents is the selected object. The edit controls below always
				// act on it.
				GUILayout.Label("Tag: " + this.parents[this.parents.Count - 1].tag, new GUILayoutOption[0]);
				GUILayout.Label("Layer: " + LayerMask.LayerToName(this.parents[this.parents.Count - 1].layer), new GUILayoutOption[0]);
				GUILayout.EndHorizontal();

				GUILayout.Space(10f);
				// The fields are written back to the selected object only in a frame where one of
				// them was edited. Any text that fails to parse zeroes that component at once.
				if (GUI.changed)
				{
					this.SetPosition(this.parents[this.parents.Count - 1], this.posX, this.posY, this.posZ);
					this.SetRotation(this.parents[this.parents.Count - 1], this.rotX, this.rotY, this.rotZ);
					this.SetScale(this.parents[this.parents.Count - 1], this.localScaleX, this.localScaleY, this.localScaleZ);
				}
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				if (this.parents[this.parents.Count - 1].active)
				{
					if (GUILayout.Button("Deactivate", this.buttonStyle, new GUILayoutOption[0]))
					{
						// This changes only the selected object's own active state. Children keep
						// their own flags.
						this.parents[this.parents.Count - 1].active = false;
					}

					if (GUILayout.Button("Deactivate Recursively", this.buttonStyle, new GUILayoutOption[0]))
					{
						// This sets the active flag on the whole hierarchy under the object,
						// including the object itself.
						this.parents[this.parents.Count - 1].SetActiveRecursively(false);
					}
				}
				else
				{
					if (GUILayout.Button("Activate", this.buttonStyle, new GUILayoutOption[0]))
					{
						this.parents[this.parents.Count - 1].active = true;
					}

					if (GUILayout.Button("Activate Recursively", this.buttonStyle, new GUILayoutOption[0]))
					{
						this.parents[this.parents.Count - 1].SetActiveRecursively(true);
					}
				}

				GUILayout.EndHorizontal();
			}
		}

		private void ShowPlayerPrefs()
		{
			GUILayout.Space(40f);
			this.scrollPos = GUILayout.BeginScrollView(this.scrollPos, new GUILayoutOption[0]);
			// Each entry shows its key in the normal style and its value's ToString in the warning
			// colour.
			foreach (var pref in this.prefs)
			{
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				GUILayout.Label(pref.Key, this.normalStyle, new GUILayoutOption[0]);
				GUILayout.Label(pref.Value.ToString(), this.warningStyle, new GUILayoutOption[0]);
				GUILayout.EndHorizontal();
			}

			GUILayout.EndScrollView();
		}

		private void SetPosition(GameObject go, string x, string y, string z)
		{
			// localPos is the same flag that SetText reads, so the fields and the write-back
			// always use the same space.
			if (this.localPos)
			{
				go.transform.localPosition = ToVector3(x, y, z);
				return;
			}
			go.transform.position = ToVector3(x, y, z);
		}

		private void SetRotation(GameObject go, string x, string y, string z)
		{
			if (this.localRot)
			{
				go.transform.localEulerAngles = ToVector3(x, y, z);
				return;
			}
			go.transform.eulerAngles = ToVector3(x, y, z);
		}

		private void SetScale(GameObject go, string x, string y, string z)
		{
			// Scale is always local. No world-scale field is offered.
			go.transform.localScale = ToVector3(x, y, z);
		}

		private static Vector3 ToVector3(string x, string y, string z)
		{
			// Parsing runs x, then y, then z, and stops at the first failure. The components left
			// unparsed stay zero, so ("1.5", "abc", "3") gives (1.5, 0, 0).
			Vector3 vector = Vector3.zero;
			try
			{
				// float.Parse and SetText's ToString both use the current culture, so text
				// produced here parses back in the same culture.
				vector.x = float.Parse(x);
				vector.y = float.Parse(y);
				vector.z = float.Parse(z);
			}
			catch (Exception)
			{
			}

			return vector;
		}

		/// <summary>
		/// Values are rounded to two decimals. Because SetPosition and the other setters write them
		/// all back once a field is edited, an edit snaps the rest of the transform, e.g. 1.234
		/// becomes 1.23.
		/// </summary>
		private void SetText(GameObject go)
		{
			// Position and rotation are read in local or world space to match the toggles that
			// SetPosition and SetRotation use.
			Vector3 position = this.localPos ? go.transform.localPosition : go.transform.position;
			Vector3 euler = this.localRot ? go.transform.localEulerAngles : go.transform.eulerAngles;
			this.posX = position.x.ToString("0.00");
			this.posY = position.y.ToString("0.00");
			this.posZ = position.z.ToString("0.00");
			this.rotX = euler.x.ToString("0.00");
			this.rotY = euler.y.ToString("0.00");
			this.rotZ = euler.z.ToString("0.00");
			this.localScaleX = go.transform.localScale.x.ToString("0.00");
			this.localScaleY = go.transform.localScale.y.ToString("0.00");
			this.localScaleZ = go.transform.localScale.z.ToString("0.00");
		}

		private void ClearLog()
		{
			try
			{
				// Runs "logcat -c" on Android to clear the device log. Where no Java bridge
				// exists, the constructor throws, and both handlers below swallow that.
				AndroidJavaObject processBuilder = new AndroidJavaObject("java.lang.ProcessBuilder", new object[]
				{
					new string[] { "logcat", "-c" }
				});
				// redirectErrorStream returns the builder, so the same builder is kept and then
				// started. The process is not waited on.
				processBuilder = processBuilder.Call<AndroidJavaObject>("redirectErrorStream", new object[]
				{
					true
				});
				processBuilder.Call<AndroidJavaObject>("start", new object[0]);
			}
			catch (AndroidJavaException)
			{
			}
			catch (Exception)
			{
			}
		}

		private string ReadLogcat()
		{
			string output = string.Empty;
			try
			{
				AndroidJavaClass runtimeClass = new AndroidJavaClass("java.lang.Runtime");
				AndroidJavaObject runtime = runtimeClass.CallStatic<AndroidJavaObject>("getRuntime", new object[0]);
				// "logcat -d" dumps the current device log and exits, so the read loop below ends.
				AndroidJavaObject process = runtime.Call<AndroidJavaObject>("exec", new object[]
				{
					"logcat -d"
				});
				AndroidJavaObject inputStream = process.Call<AndroidJavaObject>("getInputStream", new object[0]);
				AndroidJavaObject streamReader = new AndroidJavaObject("java.io.InputStreamReader", new object[]
				{
					inputStream
				});
				AndroidJavaObject reader = new AndroidJavaObject("java.io.BufferedReader", new object[]
				{
					streamReader
				});
				string line = string.Empty;
				// Reading stops at end of stream or at the first empty line. Lines are joined with
				// no separator.
				while (!string.IsNullOrEmpty(line = reader.Call<string>("readLine", new object[0])))
				{
					output += line;
				}
			}
			catch (AndroidJavaException)
			{
				// Any failure on the Java side yields an empty string, never a partial log.
				return string.Empty;
			}
			catch (Exception)
			{
				return string.Empty;
			}

			return output;
		}

		/// <summary>
		/// Static, so it outlives the instance that set it. Awake uses it to keep only the first
		/// console.
		/// </summary>
		private static bool started = false;

		private bool localPos;

		private bool localRot;

		private float oldTimeScale;

		private bool pause;

		/// <summary>
		/// Index into toolBar: 0 for Logs, 1 for GameObjects, 2 for Miscs and 3 for PlayerPrefs.
		/// </summary>
		private int selected = 0;

		private UnityEngine.GameObject[] gos;

		private bool copyMode;

		private string displayedString;

		/// <summary>
		/// The type the log views and email keep while showAll is false.
		/// </summary>
		private LogType log;

		/// <summary>
		/// Static, so IsActivated can report visibility without an instance.
		/// </summary>
		private static bool activated;

		private bool moveWindow;

		private GUIStyle warningStyle;

		private GUIStyle normalStyle;

		private GUIStyle errorStyle;

		private GUIStyle stackStyle;

		private GUIStyle disableStyle;

		private GUIStyle buttonStyle;

		private GUIStyle greyStyle;

		private GUIStyle selectionStyle;

		private bool showStats;

		/// <summary>
		/// Level time when the current one-second FPS window began.
		/// </summary>
		private float timeA;

		private int fps;

		private int lastFPS;

		private string posX = string.Empty;

		private string posY = string.Empty;

		private string posZ = string.Empty;

		private string rotX = string.Empty;

		private string rotY = string.Empty;

		private string rotZ = string.Empty;

		private string localScaleX = string.Empty;

		private string localScaleY = string.Empty;

		private string localScaleZ = string.Empty;

		private string sceneToLoad = string.Empty;

		/// <summary>
		/// The -1 default hides the Load button until a valid number is typed.
		/// </summary>
		private int sceneToLoadInt = -1;

		private string email = string.Empty;

		private bool canSendMail = true;

		/// <summary>
		/// Seconds before the send button works again.
		/// </summary>
		private float mailDelay = 2f;

		private string[] toolBar = new string[]
		{
			"Logs",
			"GameObjects",
			"Miscs",
			"PlayerPrefs"
		};

		/// <summary>
		/// Also drives which objects are drawn green and which object the transform fields edit.
		/// </summary>
		private List<UnityEngine.GameObject> parents = new List<UnityEngine.GameObject>();

		private bool showAll = true;

		/// <summary>
		/// Parallel to outputs, so entry i holds the trace for outputs[i].
		/// </summary>
		private List<string> stackTraces = new List<string>();

		private List<KeyValuePair<string, LogType>> outputs = new List<KeyValuePair<string, LogType>>();

		private Vector2 scrollPos = Vector2.zero;

		/// <summary>
		/// Touch scroll rate in GUI pixels per second of drag, applied in Update.
		/// </summary>
		private float scrollSpeed = 1000f;

		private Vector3 oldMousePos = Vector3.zero;

		/// <summary>
		/// Together with moveBtn, placed from Screen.width when the component is created, next to
		/// the window's top-right corner.
		/// </summary>
		private Rect disableBtn = new Rect(Screen.width - 52, 52f, 50f, 25f);

		private Rect moveBtn = new Rect(Screen.width - 154, 52f, 100f, 25f);

		private Rect windowRect = new Rect(0f, 0f, Screen.width, Screen.height);

		/// <summary>
		/// Full-screen rectangle that ResetWindowRect restores on each Activate.
		/// </summary>
		private Rect defaultWindowRect = new Rect(0f, 0f, Screen.width, Screen.height);

		/// <summary>
		/// Together with the three rectangles below, this stacks the stats labels 45 px apart down
		/// the left edge.
		/// </summary>
		private Rect fpsRect = new Rect(0f, 0f, 200f, 40f);

		private Rect timeRect = new Rect(0f, 45f, 200f, 40f);

		private Rect timeSSRect = new Rect(0f, 90f, 200f, 40f);

		private Rect resolutionRect = new Rect(0f, 135f, 250f, 40f);

		/// <summary>
		/// Protected so subclasses that override Update can keep the same one-second lock on the
		/// open gesture.
		/// </summary>
		protected bool canActivate = true;

		private List<KeyValuePair<string, object>> prefs = new List<KeyValuePair<string, object>>();
	}
}
