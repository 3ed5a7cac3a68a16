/*
 * Contract for the views that IUIModule returns: Init, Intro, Outro and SkipIntro return
 * IEnumerator so they run as coroutines, while OnLoaded, OnRevealed and OnHidden are plain void
 * notifications.
 */
using System.Collections;
using Core.DataTypes;
using Modules.UI;
using UnityEngine;

namespace Core.Interface
{
	public interface IView
	{
		void EnableVisual(bool enable);
		string AnalyticsScreenTag { get; set; }
		bool IsInitialized { get; set; }
		GameObject Visual { get; }
		IViewInfo ViewInfo { get; }
		IEnumerator Init(IViewInfo viewInfo);
		bool Back();
		IEnumerator Intro(string trigger);
		void OnHidden();
		void OnLoaded();
		void OnRevealed();
		IEnumerator Outro(string trigger);
		IEnumerator SkipIntro(string stateName);
	}
}
