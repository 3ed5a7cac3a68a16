/*
 * UI view contract keyed by the view's System.Type rather than by an instance. Views are preloaded
 * or shown on an EViewLayer, then hidden, revealed or closed, and UEventHandler accessors for each
 * type expose the hidden, loaded and revealed notifications. Most operations take an optional
 * parameters value that defaults to default of its own type.
 */
using System;
using Modules.UI;

namespace Core.Interface
{
	public interface IUIModule : IBaseModule, IDisposable
	{
		void CloseView(Type type, CloseViewParameters specialParameters = default(CloseViewParameters));
		void CloseAllViewsFromLayer(EViewLayer layer, CloseViewParameters specialParameters = default(CloseViewParameters));
		/// <summary>
		/// The return type is nullable, so callers have to handle a null layer as well as a real
		/// one.
		/// </summary>
		EViewLayer? GetViewLayer(Type type);
		bool HasScreenOnLayer(EViewLayer layer, bool activeScreensOnly);
		void HideView(Type type, HideViewParameters specialParameters = default(HideViewParameters));
		bool IsTransitioning();
		bool IsTransitioning(Type type);
		bool IsViewLoaded(Type type);
		bool IsViewRevealed(Type type);
		void PreloadView(Type type, EViewLayer layer = EViewLayer.Main, IViewInfo viewInfo = null, PreloadViewParameters specialParameters = default(PreloadViewParameters));
		void RevealView(Type type, RevealViewParameters specialParameters = default(RevealViewParameters));
		void ShowView(Type type, EViewLayer layer = EViewLayer.Main, IViewInfo viewInfo = null, ShowViewParameters specialParameters = default(ShowViewParameters));
		T GetView<T>() where T : IView;
		IView MainView { get; }
		UEventHandler OnViewHidden(Type type);
		UEventHandler OnViewLoaded(Type type);
		UEventHandler OnViewRevealed(Type type);
	}
}
