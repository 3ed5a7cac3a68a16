/*
 * Manages a Unity app's UI screens. At start-up it finds every concrete View subclass in the
 * loaded assemblies and gives each one a ViewData record, a prefab path and three event handlers.
 * It also builds one child object per EViewLayer under a "Canvas" object that survives scene
 * loads. The public show, preload, reveal, hide and close calls check the shared transition set,
 * then start a coroutine that is recorded as that type's outer transition. That coroutine runs
 * ViewData's Load, Reveal and Hide steps as inner transitions and clears its records when done.
 * activeViews, filled only after a reveal ends, feeds the Escape-key loop that offers Back to the
 * topmost canvas first.
 */
using Core.Interface;
using Modules;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utility;

namespace Modules.UI
{
    /// <summary>
    /// The transition collections are kept in step per view type: a type in viewsInTransition has
    /// an outer coroutine and, while a ViewData step runs, an inner one. AbortTransition stops
    /// both.
    /// </summary>
    public class UIModule : BaseModule, IUIModule
    {
        #region Variables

        /// <summary>
        /// Sorting orders are layer value times this offset plus a position. For example, layer
        /// value 2 and child index 3 give 2003. Layer ranges stay apart only while a layer has
        /// fewer than 1000 children.
        /// </summary>
        private const int LAYER_SORTING_OFFSET = 1000;
        /// <summary>
        /// The named state is passed to the view's Intro or Outro. A parameter struct made with new
        /// T() or default has null names, and each async method falls back to these constants with
        /// ??.
        /// </summary>
        internal const string DEFAULT_INTRO_ANIMATION_STATE = "Intro";
        internal const string DEFAULT_OUTRO_ANIMATION_STATE = "Outro";

        /// <summary>
        /// The view last revealed on the Main layer. ShowView always replaces it when showing on
        /// Main, and only CloseViewAsync clears it.
        /// </summary>
        private IView mainView;
        private Camera cameraInstance;
        /// <summary>
        /// One handler per view type, all created in Initialize_Internal. Looking up a type that
        /// was not found then throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, UEventHandler> onHideEvents = new Dictionary<Type, UEventHandler>();
        private Dictionary<Type, UEventHandler> onLoadEvents = new Dictionary<Type, UEventHandler>();
        private Dictionary<Type, UEventHandler> onRevealEvents = new Dictionary<Type, UEventHandler>();
        /// <summary>
        /// The ViewData for every view type, keyed by the runtime Type.
        /// </summary>
        private ViewDataDictionary viewDictionary = new ViewDataDictionary();
        private List<Type> viewTypes = new List<Type>();

        /// <summary>
        /// Filled once by InitializeLayers with one entry per EViewLayer value.
        /// </summary>
        private Dictionary<EViewLayer, Transform> layers = new Dictionary<EViewLayer, Transform>();
        /// <summary>
        /// The coroutine of the current ViewData step. While ShowViewAsync runs the replaced view's
        /// outro, that coroutine is keyed by the shown type, not the replaced one.
        /// </summary>
        private Dictionary<Type, Coroutine> innerTransitions = new Dictionary<Type, Coroutine>();
        /// <summary>
        /// The coroutine of the whole public operation. Each public call adds here with
        /// Dictionary.Add, which throws ArgumentException if an entry for the type is still
        /// recorded.
        /// </summary>
        private Dictionary<Type, Coroutine> outerTransitions = new Dictionary<Type, Coroutine>();
        /// <summary>
        /// Read by IsTransitioning and by the Escape loop, which ignores the key while any view is
        /// in transition.
        /// </summary>
        private HashSet<Type> viewsInTransition = new HashSet<Type>();
        /// <summary>
        /// Back-key candidates, sorted by canvas sortingOrder when Escape is pressed.
        /// </summary>
        private List<IView> activeViews = new List<IView>();


        #endregion

        #region Initialization

        /// <summary>
        /// The config path is handed to BaseModule.
        /// </summary>
        public UIModule(string moduleConfigPath) : base(moduleConfigPath) { }

        /// <summary>
        /// Registers every concrete View type before building the layers, so that ShowView and the
        /// other calls can look up any view type afterwards.
        /// </summary>
        protected override void Initialize_Internal()
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Starts empty so that an assembly whose GetTypes throws is logged and skipped,
                // not processed.
                Type[] aTypes = new Type[0];
                try
                {
                    aTypes = a.GetTypes();
                }
                catch (Exception e)
                {
                    Debug.LogError($"Error while getting types for assembly: {a.FullName}, {e}");
                }
                foreach (var t in aTypes)
                {
                    // Abstract types and types not assignable to View get no ViewData and no
                    // handlers.
                    if (t.IsAbstract || !typeof(View).IsAssignableFrom(t)) continue;
                    viewTypes.Add(t);
                    // The folder and the prefab are both named after the type. For example, a load
                    // path of "UI" and type MenuView give "UI/MenuView/MenuView". Two types with
                    // the same short name in different namespaces share one path.
                    string path = UISettings.Instance.ScreensPrefabLoadPath + "/" + t.Name + "/" + t.Name;
                    viewDictionary.Add(t, new ViewData(path, t));
                    onHideEvents.Add(t, new UEventHandler());
                    onRevealEvents.Add(t, new UEventHandler());
                    onLoadEvents.Add(t, new UEventHandler());
                }
            }
            // The layers must exist before any Load, because GetLayer throws for a missing layer.
            InitializeLayers(ref layers);
            // Started once here; the loop runs once per frame for the module's lifetime.
            CoroutineRunner.Invoke(DispatchAndroidBackButton());
        }

        /// <summary>
        /// Disposes every ViewData, which destroys its instances and sets its state to None, then
        /// drops all subscribers. After this, every lookup by type throws.
        /// </summary>
        public void OnDestroy()
        {
            foreach (var v in viewDictionary)
            {
                v.Value.Dispose();
            }
            viewDictionary.Clear();
            foreach (var v in onRevealEvents)
            {
                v.Value.Clear();
            }
            onRevealEvents.Clear();
            foreach (var v in onHideEvents)
            {
                v.Value.Clear();
            }
            onHideEvents.Clear();
            foreach (var v in onLoadEvents)
            {
                v.Value.Clear();
            }
            onLoadEvents.Clear();
        }

        #endregion

        #region Events

        public IView MainView { get { return mainView; } }

        public UEventHandler OnViewHidden(Type type)
        {
            return onHideEvents[type];
        }

        public UEventHandler OnViewLoaded(Type type)
        {
            return onLoadEvents[type];
        }

        public UEventHandler OnViewRevealed(Type type)
        {
            return onRevealEvents[type];
        }
        #endregion

        #region Layers

        /// <summary>
        /// Stopping the outer coroutine does not stop the inner one, which was started separately,
        /// so both are stopped. The ViewData state is left as the interrupted step set it. Removing
        /// the entries lets the caller record a new outer transition without Add throwing.
        /// </summary>
        private void AbortTransition(Type type)
        {
            if (innerTransitions.ContainsKey(type) && innerTransitions[type] != null)
            {
                GameEngine.CoroutineStopper.Invoke(innerTransitions[type]);
                innerTransitions.Remove(type);
            }

            if (outerTransitions.ContainsKey(type) && outerTransitions[type] != null)
            {
                GameEngine.CoroutineStopper.Invoke(outerTransitions[type]);
                outerTransitions.Remove(type);
            }

            RemoveFromActiveViews(type);
            viewsInTransition.Remove(type);
        }

        /// <summary>
        /// Each active child closes through CloseView, so the Main view on that layer is skipped
        /// with an error unless forceTransition is set. CloseView only starts coroutines, so the
        /// child indices stay valid during the loop.
        /// </summary>
        public void CloseAllViewsFromLayer(EViewLayer viewLayer, CloseViewParameters specialParameters)
        {
            Transform trans;
            // viewLayer must be a defined EViewLayer; otherwise trans stays null and childCount
            // throws.
            layers.TryGetValue(viewLayer, out trans);
            for (int i = 0; i < trans.childCount; i++)
            {
                var child = trans.GetChild(i).gameObject;
                // Inactive children, such as hidden or only preloaded views, are not closed.
                if (child.activeSelf)
                    CloseView(child.GetComponent<IView>().GetType(), specialParameters);
            }
        }

        public void CloseView(Type type, CloseViewParameters specialParameters)
        {
            // The Main view may be closed only with forceTransition. CloseViewAsync then clears
            // mainView.
            if (mainView != null && mainView.GetType() == type)
            {
                if (specialParameters.forceTransition)
                    Debug.LogWarning("Closing the Main view due to ForceTransition parameter.");
                else
                {
                    Debug.LogError("Closing the Main view is not allowed. Show another main instead.");
                    return;
                }
            }

            if (viewsInTransition.Contains(type))
            {
                if (specialParameters.forceTransition)
                    AbortTransition(type);
                else
                {
                    Debug.LogWarning("Trying to close a view that is already in transition.");
                    return;
                }
            }

            // A type that is not loaded is ignored without a message.
            if (IsViewLoaded(type))
                outerTransitions.Add(type, CoroutineRunner.Invoke(CloseViewAsync(type, specialParameters)));
        }

        /// <summary>
        /// Hides the view (with or without its outro), fires the hide events, then unloads it
        /// unless keepViewLoaded is set.
        /// </summary>
        private IEnumerator CloseViewAsync(Type type, CloseViewParameters specialParameters)
        {
            viewsInTransition.Add(type);
            if (specialParameters.skipOutro)
            {
                // Yielding one frame keeps this coroutine running past the Add in CloseView.
                // Without it, the outerTransitions.Remove below would run before that Add, and the
                // finished coroutine would stay recorded.
                yield return null;
                viewDictionary[type].ForceHide();
            }
            else
                yield return HandleInnerCoroutine(type, viewDictionary[type].Hide(specialParameters.outroAnimationState ?? DEFAULT_OUTRO_ANIMATION_STATE));

            // Fires before Unload, so the handler and OnHidden still see the instance.
            TriggerHideEvents(type);

            if (specialParameters.keepViewLoaded)
                Debug.LogWarning("View has been closed but not been unloaded. Type: " + type);
            else
                viewDictionary[type].Unload();

            // Cleared only after the hide and unload, so no other call can start on this type
            // meanwhile.
            viewsInTransition.Remove(type);
            outerTransitions.Remove(type);
            RemoveFromActiveViews(type);
            // A force-closed main view leaves the main layer free for the next show.
            if (mainView != null && mainView.GetType() == type)
                mainView = null;
        }

        /// <summary>
        /// Each frame that Escape is pressed and no view is in transition, active views are asked
        /// to go Back, highest sortingOrder first. The loop stops at the first view that returns
        /// true.
        /// </summary>
        private IEnumerator DispatchAndroidBackButton()
        {
            while(true)
            {
                if(Input.GetKeyDown(KeyCode.Escape) && !IsTransitioning())
                {
                    // Each active view's Visual must carry a Canvas; otherwise the sort key
                    // throws.
                    var orderedViews = activeViews.OrderByDescending(x => x.Visual.GetComponent<Canvas>().sortingOrder);
                    foreach(IView view in orderedViews)
                    {
                        if (view.Back())
                            break;
                    }
                }
                yield return null;
            }
        }

        private Transform GetLayer(EViewLayer layer)
        {
            return layers[layer];
        }

        /// <summary>
        /// Searches the scene hierarchy, not viewDictionary. GetComponentsInChildren skips inactive
        /// objects by default, so hidden or preloaded views return null.
        /// </summary>
        public EViewLayer? GetViewLayer(Type type)
        {
            foreach (KeyValuePair<EViewLayer, Transform> kv in layers)
            {
                List<IView> crntActiveScreens = kv.Value.GetComponentsInChildren<IView>().ToList();
                for (int i = 0; i < crntActiveScreens.Count; i++)
                {
                    if (crntActiveScreens[i].GetType() == type)
                    {
                        return kv.Key;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the shown instance, not one that is loaded but still waiting. The result is null
        /// before the first reveal and after an unload.
        /// </summary>
        public T GetView<T>() where T : IView
        {
            return (T)viewDictionary[typeof(T)].Instance;
        }

        /// <summary>
        /// Preloaded and hidden views are inactive children. They count only when activeScreensOnly
        /// is false.
        /// </summary>
        public bool HasScreenOnLayer(EViewLayer layer, bool activeScreensOnly = true)
        {
            Transform crntTransform;

            layers.TryGetValue(layer, out crntTransform);

            bool foundScreen = false;

            if (activeScreensOnly)
            {
                for (int i = 0; i < crntTransform.childCount; i++)
                {
                    var child = crntTransform.GetChild(i).gameObject;

                    if (child.activeSelf)
                    {
                        foundScreen = true;
                        break;
                    }
                }
            }
            else
            {
                foundScreen = crntTransform.childCount > 0;
            }

            return foundScreen;
        }

        /// <summary>
        /// The step runs as its own coroutine so that AbortTransition can stop it alone. Add throws
        /// if an inner entry for the type is still recorded.
        /// </summary>
        private IEnumerator HandleInnerCoroutine(Type type, IEnumerator iEnumerator)
        {
            Coroutine coroutine = CoroutineRunner.Invoke(iEnumerator);
            innerTransitions.Add(type, coroutine);
            yield return coroutine;
            innerTransitions.Remove(type);
        }

        /// <summary>
        /// Hides the view but leaves it loaded, so RevealView can show it again. No hide events
        /// fire on this path.
        /// </summary>
        public void HideView(Type type, HideViewParameters specialParameters)
        {
            if (viewsInTransition.Contains(type))
            {
                if (specialParameters.forceTransition)
                    AbortTransition(type);
                else
                {
                    Debug.LogWarning("Trying to hide a view that is already in transition. Type : " + type);
                    return;
                }
            }

            // The skip-outro and error paths end at once, so only a hide still in transition is
            // recorded (Add throws if an outer transition is still recorded for this type).
            Coroutine hide = CoroutineRunner.Invoke(HideAsync(type, specialParameters));
            if (viewsInTransition.Contains(type))
                outerTransitions.Add(type, hide);
        }

        private IEnumerator HideAsync(Type type, HideViewParameters specialParameters)
        {
            // Tests the Hidden flag. A view preloaded for the first time still has the Hidden flag
            // from the ViewData constructor, so it takes the error branch, like a view that is
            // already hidden.
            if (viewDictionary[type].IsLoaded() && !viewDictionary[type].IsHidden())
            {
                if (specialParameters.skipOutro)
                {
                    viewDictionary[type].ForceHide();
                }
                else
                {
                    // Added only on this path, which is what HideView checks after Invoke returns.
                    viewsInTransition.Add(type);
                    yield return HandleInnerCoroutine(type, viewDictionary[type].Hide(specialParameters.outroAnimationState ?? DEFAULT_OUTRO_ANIMATION_STATE));

                    // The skipOutro path keeps the view in activeViews, unlike this path.
                    RemoveFromActiveViews(type);
                    outerTransitions.Remove(type);
                    viewsInTransition.Remove(type);
                }
            }
            else
            {
                Debug.LogError("Trying to hide unloaded view: " + type);
            }
        }

        public bool IsTransitioning()
        {
            return viewsInTransition.Count > 0;
        }

        public bool IsTransitioning(Type type)
        {
            return viewsInTransition.Contains(type);
        }

        /// <summary>
        /// Each layer object is named by its enum's ToString. InitializeCanvasProperties parses
        /// that name back to find the layer's sorting offset.
        /// </summary>
        private void InitializeLayers(ref Dictionary<EViewLayer, Transform> layersDictionary)
        {
            GameObject canvasObject = new GameObject("Canvas");
            // Keeps the layer root, and the views parented under it, across scene loads.
            UnityEngine.Object.DontDestroyOnLoad(canvasObject);
            canvasObject.layer = LayerMask.NameToLayer("UI");

            foreach (EViewLayer layer in Enum.GetValues(typeof(EViewLayer)))
            {
                var g = new GameObject(layer.ToString());
                var t = g.AddComponent<RectTransform>();
                g.SetParentAndAlign(canvasObject);
                layersDictionary.Add(layer, t);
            }
        }

        public bool IsViewLoaded(Type type)
        {
            return viewDictionary[type].IsLoaded();
        }

        public bool IsViewRevealed(Type type)
        {
            return viewDictionary[type].IsRevealed();
        }

        /// <summary>
        /// Loads the view without revealing it; the new instance stays inactive until a reveal.
        /// With preloadExistingView set, an already loaded type gets a second instance that waits
        /// to replace the shown one.
        /// </summary>
        public void PreloadView(Type type, EViewLayer layer = EViewLayer.Main, IViewInfo viewInfo = null, PreloadViewParameters specialParameters = new PreloadViewParameters())
        {
            if (viewDictionary[type].IsLoaded())
            {
                if (specialParameters.preloadExistingView)
                    Debug.LogWarning("You have preloaded an already loaded view. Type : " + type);
                else
                {
                    Debug.LogWarning("Trying to load a loaded view: " + type);
                    return;
                }
            }

            // There is no transition check here, so preloading a type whose outer transition is
            // still recorded throws in Add.
            outerTransitions.Add(type, CoroutineRunner.Invoke(PreloadViewAsync(type, layer, viewInfo, specialParameters)));
        }

        private IEnumerator PreloadViewAsync(Type type, EViewLayer layer, IViewInfo viewInfo, PreloadViewParameters specialParameters)
        {
            viewsInTransition.Add(type);
            // Passes preloadExistingView as loadExistingScreen, which silences Load's
            // already-loaded error only when the caller asked for a reload.
            yield return HandleInnerCoroutine(type, viewDictionary[type].Load(viewInfo, GetLayer(layer).gameObject, specialParameters.preloadExistingView));
            viewsInTransition.Remove(type);
            outerTransitions.Remove(type);

            TriggerLoadEvents(type);
        }

        /// <summary>
        /// Matches by runtime type, so every instance of that type is removed.
        /// </summary>
        private void RemoveFromActiveViews(Type type)
        {
            // Backwards, so a removal does not shift the next entry past the loop.
            for (int i = activeViews.Count - 1; i >= 0; i--)
            {
                if (activeViews[i].GetType() == type)
                {
                    activeViews.RemoveAt(i);
                }
            }
        }

        public void ShowView(Type type, EViewLayer layer = EViewLayer.Main, IViewInfo viewInfo = null, ShowViewParameters specialParameters = new ShowViewParameters())
        {
            // Checked first, because the dictionary lookups below throw on a null key.
            if (type == null)
            {
                Debug.LogError("Trying to show a null view type. Type : " + type);
                return;
            }
            // With forceTransition the call goes on, and the abort happens further down.
            if (viewsInTransition.Contains(type) && !specialParameters.forceTransition)
            {
                Debug.LogWarning("Trying to show a view that is already in transition. Type : " + type);
                return;
            }
            // The Main layer holds one view at a time, and the current main view is always the one
            // replaced. For example, with MenuView as main, ShowView(typeof(ShopView)) sets
            // typeToReplace to MenuView.
            if (layer == EViewLayer.Main && mainView != null)
            {
                // The main view's own type may be shown again only when the caller explicitly set
                // typeToReplace to that type. This self-replace reloads the view.
                if (mainView.GetType() == type && specialParameters.typeToReplace != mainView.GetType())
                {
                    Debug.LogWarning("Mainview of this type is already shown and self-replace hasn't been explicitely stated.");
                    return;
                }
                if (specialParameters.typeToReplace != null)
                {
                    Debug.LogWarning("TypeToReplace has been overriden by the active mainview's type. Type :  " + type);
                }

                // specialParameters is a struct copy, so this changes only the value passed on to
                // ShowViewAsync.
                specialParameters.typeToReplace = mainView.GetType();
            }

            // A revealed view can be shown again only as a self-replace.
            if (IsViewRevealed(type))
            {
                if (type == specialParameters.typeToReplace)
                {
                    Debug.LogWarning("Replacing existing screen of : " + type);
                }
                else
                {
                    Debug.LogWarning("Trying to show an already existing screen.");
                    return;
                }
            }

            // forceTransition aborts only the transitions recorded under the shown type, even when
            // the replaced type is the one in transition.
            if (IsTransitioning(type) || (specialParameters.typeToReplace != null && IsTransitioning(specialParameters.typeToReplace)))
            {
                if (specialParameters.forceTransition)
                    AbortTransition(type);
                else
                {
                    Debug.LogWarning("View to replace is already in transition. Type : " + type);
                    return;
                }
            }

            outerTransitions.Add(type, CoroutineRunner.Invoke(ShowViewAsync(type, layer, viewInfo, specialParameters)));
        }

        /// <summary>
        /// Loads the view if needed, hides and unloads the replaced view, then reveals the new one.
        /// The transition records are cleared only at the end.
        /// </summary>
        private IEnumerator ShowViewAsync(Type type, EViewLayer layer, IViewInfo viewInfo, ShowViewParameters specialParameters)
        {
            viewsInTransition.Add(type);

            ViewData viewToShow = viewDictionary[type];
            Type typeToReplace = specialParameters.typeToReplace;

            // On a self-replace, a fresh incoming instance is loaded while the old one stays
            // shown. Reveal then swaps the two.
            if (!viewToShow.IsLoaded() || typeToReplace == type)
            {
                yield return HandleInnerCoroutine(type, viewToShow.Load(viewInfo, GetLayer(layer).gameObject, true));
                TriggerLoadEvents(type);
            }

            if (typeToReplace != null && typeToReplace != type)
            {
                if (viewDictionary[typeToReplace].IsRevealed())
                {
                    if (specialParameters.skipOutro)
                        viewDictionary[typeToReplace].ForceHide();
                    else
                        yield return HandleInnerCoroutine(type, viewDictionary[typeToReplace].Hide(specialParameters.outroAnimationState ?? DEFAULT_OUTRO_ANIMATION_STATE));

                    // Hide events fire only for a replaced view that was revealed.
                    TriggerHideEvents(typeToReplace);
                }

                if (viewDictionary[typeToReplace].IsLoaded() && type != typeToReplace && !specialParameters.keepReplacedViewLoaded)
                {
                    viewDictionary[typeToReplace].Unload();
                }

                RemoveFromActiveViews(typeToReplace);
            }

            // Reveal runs the callback after it activates and parents the instance but before the
            // intro plays. So mainView, the reveal events and the sorting orders are all updated
            // when the intro starts.
            yield return HandleInnerCoroutine(type, viewToShow.Reveal(specialParameters.skipIntro, specialParameters.skipOutro, specialParameters.introAnimationState ?? DEFAULT_INTRO_ANIMATION_STATE, specialParameters.outroAnimationState ?? DEFAULT_OUTRO_ANIMATION_STATE, () =>
            {
                if (layer == EViewLayer.Main)
                {
                    mainView = viewToShow.Instance;
                }

                TriggerRevealEvents(type);
                // Renumbers every layer child by sibling index after the new view has been
                // parented.
                UpdateCanvasSortingOrders();
            }));

            viewsInTransition.Remove(type);
            outerTransitions.Remove(type);
            // Added only after the intro ends, so the back key does not reach a view that is still
            // animating in. A self-replace drops the entry of the instance it replaced.
            RemoveFromActiveViews(type);
            activeViews.Add(viewToShow.Instance);
        }

        /// <summary>
        /// Fires the type's handler, then the instance's OnHidden when an instance exists. After an
        /// unload, only the handler runs.
        /// </summary>
        private void TriggerHideEvents(Type type)
        {
            if (onHideEvents[type] != null)
            {
                onHideEvents[type].Invoke();
            }
            if (viewDictionary[type].Instance != null)
            {
                viewDictionary[type].Instance.OnHidden();
            }
        }

        private void TriggerRevealEvents(Type type)
        {
            if (onRevealEvents[type] != null)
            {
                onRevealEvents[type].Invoke();
            }

            if (viewDictionary[type].Instance != null)
            {
                viewDictionary[type].Instance.OnRevealed();
            }
        }

        private void TriggerLoadEvents(Type type)
        {
            if (onLoadEvents[type] != null)
            {
                onLoadEvents[type].Invoke();
            }
            if (viewDictionary[type].Instance != null)
            {
                viewDictionary[type].Instance.OnLoaded();
            }
        }

        /// <summary>
        /// Shows again a loaded view that is not revealed, for example one hidden by HideView or
        /// only preloaded.
        /// </summary>
        public void RevealView(Type type, RevealViewParameters specialParameters)
        {
            if (viewDictionary[type].IsRevealed())
            {
                Debug.LogWarning("Trying to reveal a revealed view: " + type);
                return;
            }

            if (viewsInTransition.Contains(type))
            {
                if (specialParameters.forceTransition)
                    AbortTransition(type);
                else
                {
                    Debug.LogWarning("Trying to reveal a view that is already in transition. Type : " + type);
                    return;
                }
            }

            // The loaded check comes after any abort, so an aborted load that never set the Loaded
            // flag ends here with an error.
            if (viewDictionary[type].IsLoaded())
                outerTransitions.Add(type, CoroutineRunner.Invoke(RevealViewAsync(type, specialParameters)));
            else
                Debug.LogError("Trying to reveal an unloaded view. Type : " + type);
        }

        /// <summary>
        /// Unlike ShowViewAsync, this sets neither mainView nor the sorting orders; the canvases
        /// keep what InitializeCanvasProperties gave them.
        /// </summary>
        private IEnumerator RevealViewAsync(Type type, RevealViewParameters specialParameters)
        {
            viewsInTransition.Add(type);

            yield return HandleInnerCoroutine(type, viewDictionary[type].Reveal(specialParameters.skipIntro, specialParameters.skipOutro, specialParameters.introAnimationState ?? DEFAULT_INTRO_ANIMATION_STATE, specialParameters.outroAnimationState ?? DEFAULT_OUTRO_ANIMATION_STATE, () =>
            {
                TriggerRevealEvents(type);
            }));

            outerTransitions.Remove(type);
            viewsInTransition.Remove(type);
            activeViews.Add(viewDictionary[type].Instance);
        }

        /// <summary>
        /// Orders follow each layer's sibling order. For example, the fourth child on layer value 1
        /// gets 1000 * 1 + 3 = 1003. Only the child's own Canvas is renumbered; nested canvases
        /// keep their values.
        /// </summary>
        public void UpdateCanvasSortingOrders()
        {
            foreach (KeyValuePair<EViewLayer, Transform> kv in layers)
            {
                EViewLayer layer = kv.Key;
                Transform trans = kv.Value;
                for (int i = 0; i < trans.childCount; i++)
                {
                    var child = trans.GetChild(i).gameObject;
                    Canvas c = child.GetComponent<Canvas>();
                    if (c != null)
                    {
                        c.sortingOrder = LAYER_SORTING_OFFSET * (int)layer + i;
                    }
                }
            }
        }

        #endregion

        #region View Data Class

        private class ViewDataDictionary : UDictionary<Type, ViewData> { }

        /// <summary>
        /// Holds one view type's prefab path, its layer parent, its EViewState flags and up to two
        /// instances. instance is the one shown; incomingInstance is loaded and waits for Reveal to
        /// promote it.
        /// </summary>
        public class ViewData : IDisposable
        {
            /// <summary>
            /// A flag set in which several flags can hold at once, such as Loaded with Revealing.
            /// Has tests a single flag.
            /// </summary>
            EViewState state;

            Type type;
            /// <summary>
            /// The layer object from the last Load. Reveal parents the instance there and reads the
            /// layer from its name.
            /// </summary>
            GameObject parent;
            string prefabPath;
            IView instance = null;
            IView incomingInstance = null;

            /// <summary>
            /// A new record starts Hidden without Loaded.
            /// </summary>
            public ViewData(string prefabPath, Type type)
            {
                this.prefabPath = prefabPath;
                this.type = type;
                this.state = EViewState.Hidden;
            }

            public IView Instance { get { return instance; } }

            public EViewState State { get { return state; } }

            /// <summary>
            /// Unload already sets None, and this sets it again.
            /// </summary>
            public void Dispose()
            {
                Unload();
                state = EViewState.None;
            }

            /// <summary>
            /// The errors are only logged; the flags change anyway. Only the current instance is
            /// deactivated, and without an outro.
            /// </summary>
            public void ForceHide()
            {
                if (state.Has(EViewState.Loading))
                    Debug.LogError(string.Format("Cannot hide view of type {0}. It's loading.", type));
                if (!state.Has(EViewState.Loaded))
                    Debug.LogError(string.Format("Cannot hide view of type {0}.  It's isn't loaded.", type));

                state &= ~EViewState.Hiding;
                state &= ~EViewState.Revealed;
                state &= ~EViewState.Revealing;
                state |= EViewState.Hidden;

                if (instance != null && instance.Visual != null)
                    instance.Visual.SetActive(false);
            }

            /// <summary>
            /// Throws if no instance has been revealed yet.
            /// </summary>
            public T GetView<T>() where T : IView
            {
                return instance.Visual.GetComponent<T>();
            }

            /// <summary>
            /// The outro plays only for an active visual; an inactive one waits one frame instead.
            /// Either way the instance ends inactive and Hidden, still Loaded.
            /// </summary>
            public IEnumerator HideInstance(IView instance, string outro)
            {
                state &= ~EViewState.Revealed;
                state |= EViewState.Hiding;
                if (instance.Visual.activeSelf)
                {
                    yield return instance.Outro(outro);
                }
                else
                {
                    yield return null;
                }
                state &= ~EViewState.Hiding;
                state |= EViewState.Hidden;
                instance.Visual.SetActive(false);
            }

            /// <summary>
            /// Hides the waiting instance first, then the shown one. A freshly loaded incoming
            /// instance is inactive, so its part takes one frame.
            /// </summary>
            public IEnumerator Hide(string outro)
            {
                if (state.Has(EViewState.Hiding))
                    Debug.LogError(string.Format("Cannot hide view of type {0}. It's already Hiding.", type));

                if (incomingInstance != null)
                    yield return HideInstance(incomingInstance, outro);

                if (instance != null)
                    yield return HideInstance(instance, outro);
            }

            public bool IsLoaded()
            {
                return (state & EViewState.Loaded) > 0;
            }

            public bool IsHiding()
            {
                return (state & EViewState.Hiding) > 0;
            }

            public bool IsHidden()
            {
                return (state & EViewState.Hidden) > 0;
            }

            public bool IsRevealed()
            {
                return (state & EViewState.Revealed) > 0;
            }

            /// <summary>
            /// Loads the View instance.
            /// </summary>
            /// <param name="info">IViewInfo give by the call</param>
            /// <param name="parent">Canvas parent of the view</param>
            /// <param name="loadExistingScreen">Force load view despite it already being Activated</param>
            public IEnumerator Load(IViewInfo info, GameObject parent, bool loadExistingScreen)
            {
                // These checks only log; the load goes ahead.
                if (!loadExistingScreen && state.Has(EViewState.Loaded))
                    Debug.LogError(string.Format("Cannot load view of type {0}.  It's already loaded.", type));
                if (state.Has(EViewState.Loading))
                    Debug.LogError(string.Format("Cannot load view of type {0}. It's already loading.", type));

                this.parent = parent;
                state |= EViewState.Loading;
                Debug.Log("PrefabPath - type: " + type + " - " + prefabPath);
                // Resources.Load is synchronous and returns null when no prefab exists at the
                // path. Instantiate then throws.
                GameObject view = Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
                // Set and cleared with no yield in between, so no other coroutine ever sees the
                // Loading flag.
                state &= ~EViewState.Loading;
                var newIncomingInstance = UnityEngine.Object.Instantiate(view).GetComponent<IView>();
                // The new instance waits as incoming until Reveal promotes it, so a loaded view
                // can be reloaded while its current instance is still shown. An earlier incoming
                // instance that was never revealed is replaced.
                if (this.incomingInstance != null && this.incomingInstance != instance)
                    UnityEngine.Object.Destroy(this.incomingInstance.Visual);
                this.incomingInstance = newIncomingInstance;
                if (this.incomingInstance == null)
                {
                    Debug.LogError(string.Format("Error loading view of type {0}. Component 'IView' couldn't be retrieved", type));
                }
                // The visual is disabled while Init runs.
                incomingInstance.EnableVisual(false);
                yield return incomingInstance.Init(info);
                // Set only after Init finishes, so an aborted load never marks the view Loaded.
                state |= EViewState.Loaded;
                incomingInstance.Visual.SetActive(false);  //If the view is already loaded, we might want to only pre-load it without revealing it. This will ensure that the canvas won't be enabled indefinitely.
            }

            /// <summary>
            /// Promotes incomingInstance to instance and plays its intro. A shown instance of
            /// another object is hidden, or force-hidden with skipOutro, and then destroyed. When a
            /// hidden view is revealed again without a new load, both fields point at one object,
            /// so nothing is destroyed.
            /// </summary>
            public IEnumerator Reveal(bool skipIntro, bool skipOutro, string intro, string outro, System.Action onRevealTrigger)
            {
                if (!state.Has(EViewState.Loaded))
                    Debug.LogError(string.Format("Cannot show view of type {0} before it's fully loaded.", type));

                // With no previous instance, the incoming one is simply promoted.
                if (instance != null)
                {
                    if(IsRevealed() && !IsHiding())
                    {
                        if (skipOutro)
                            ForceHide();
                        else
                        {
                            // Swap before the outro so that instance already points at the new
                            // view while the old one animates out; the old one is destroyed once
                            // hidden, as the destroy check below skips it.
                            IView previousInstance = instance;
                            instance = incomingInstance;
                            yield return HideInstance(previousInstance, outro);
                            UnityEngine.Object.Destroy(previousInstance.Visual);
                        }
                    }
                    // Destroys an old instance that is no longer current, such as one force-hidden
                    // above or hidden earlier.
                    if (instance != incomingInstance)
                    {
                        UnityEngine.Object.Destroy(instance.Visual);
                    }
                }
                instance = incomingInstance;
                instance.EnableVisual(true);
                instance.Visual.SetActive(true);
                // Runs before the instance is parented, so parent.transform.childCount still
                // counts only the views already on that layer.
                InitializeCanvasProperties();
                instance.Visual.SetParentAndAlign(parent);

                state &= ~EViewState.Hiding;
                state &= ~EViewState.Hidden;
                state |= EViewState.Revealing;
                // Called before the intro, so listeners see the view active while it animates in.
                if (onRevealTrigger != null)
                {
                    onRevealTrigger();
                }
                if (skipIntro)
                    yield return instance.SkipIntro(intro);
                else
                    yield return instance.Intro(intro);

                state &= ~EViewState.Revealing;
                state |= EViewState.Revealed;
            }

            /// <summary>
            /// Destroys both instances and clears every flag, Hidden included, so a later Load
            /// gives Loaded alone. UnloadUnusedAssets then frees assets no longer referenced.
            /// </summary>
            public void Unload()
            {
                if (instance != null)
                {
                    UnityEngine.Object.Destroy(instance.Visual);
                    instance = null;
                }
                if (incomingInstance != null)
                {
                    UnityEngine.Object.Destroy(incomingInstance.Visual);
                    incomingInstance = null;
                }

                state = EViewState.None;
                Resources.UnloadUnusedAssets();
            }

            private void InitializeCanvasProperties()
            {
                EViewLayer viewLayer;
                // Works because InitializeLayers named each layer object after its EViewLayer
                // value.
                if (!EnumUtility.TryParse(parent.name, true, out viewLayer))
                {
                    Debug.LogError("Something went wrong when parsing EViewLayer");
                    return;
                }

                GameObject view = instance.Visual;
                Canvas canvas = view.GetComponent<Canvas>();
                if (canvas == null)
                {
                    Debug.LogError("View without canvas!");
                    return;
                }

                Canvas[] childCanvases = view.GetComponentsInChildren<Canvas>();
                for (int i = 0; i < childCanvases.Length; i++)
                {
                    childCanvases[i].overrideSorting = true;
                    childCanvases[i].sortingLayerName = viewLayer.ToString();
                    // Orders of 1000 or more are taken as already offset and left alone, so
                    // revealing the same instance again adds nothing. For example, 5 on layer
                    // value 2 becomes 2005 and stays 2005 on the next reveal.
                    if (childCanvases[i].sortingOrder < LAYER_SORTING_OFFSET)
                    {
                        // Zero counts as unset and is replaced by the layer's current child count.
                        // For example, 2 existing children on layer value 1 give 1002.
                        int sortLayer = childCanvases[i].sortingOrder == 0 ? parent.transform.childCount : childCanvases[i].sortingOrder;
                        childCanvases[i].sortingOrder = sortLayer + (LAYER_SORTING_OFFSET * (int)viewLayer);
                    }
                }

                Renderer[] renderers = view.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].sortingLayerName = viewLayer.ToString();
                    if (renderers[i].sortingOrder < LAYER_SORTING_OFFSET)
                    {
                        // Same rule as for canvases, but a zero order has no special case.
                        renderers[i].sortingOrder += (LAYER_SORTING_OFFSET * (int)viewLayer);
                    }
                }
            }
        }

        #endregion
    }

    #region Special Parameters

    /// <summary>
    /// Made with new HideViewParameters() or default, the outro name is null instead of the
    /// constant; HideAsync then falls back to the constant.
    /// </summary>
    public struct HideViewParameters
    {
        public bool forceTransition;
        public bool skipOutro;
        public string outroAnimationState;

        public HideViewParameters(bool forceTransition = false, bool skipOutro = false, string outroAnimationState = UIModule.DEFAULT_OUTRO_ANIMATION_STATE)
        {
            this.forceTransition = forceTransition;
            this.skipOutro = skipOutro;
            this.outroAnimationState = outroAnimationState;
        }
    }

    /// <summary>
    /// keepViewLoaded leaves the closed view hidden but loaded, so RevealView can show it again.
    /// </summary>
    public struct CloseViewParameters
    {
        public bool forceTransition;
        public bool keepViewLoaded;
        public bool skipOutro;
        public string outroAnimationState;

        public CloseViewParameters(bool forceTransition = false, bool keepViewLoaded = false, bool skipOutro = false, string outroAnimationState = UIModule.DEFAULT_OUTRO_ANIMATION_STATE)
        {
            this.forceTransition = forceTransition;
            this.keepViewLoaded = keepViewLoaded;
            this.skipOutro = skipOutro;
            this.outroAnimationState = outroAnimationState;
        }
    }

    /// <summary>
    /// skipOutro applies when the reveal replaces a shown instance of the same type.
    /// </summary>
    public struct RevealViewParameters
    {
        public bool forceTransition;
        public bool skipIntro;
        public bool skipOutro;
        public string introAnimationState;
        public string outroAnimationState;

        public RevealViewParameters(bool forceTransition = false, bool skipIntro = false, bool skipOutro = false, string introAnimationState = UIModule.DEFAULT_INTRO_ANIMATION_STATE, string outroAnimationState = UIModule.DEFAULT_OUTRO_ANIMATION_STATE)
        {
            this.forceTransition = forceTransition;
            this.skipIntro = skipIntro;
            this.skipOutro = skipOutro;
            this.introAnimationState = introAnimationState;
            this.outroAnimationState = outroAnimationState;
        }
    }

    /// <summary>
    /// preloadExistingView lets a loaded type load a second instance that waits to replace the
    /// shown one.
    /// </summary>
    public struct PreloadViewParameters
    {
        public bool preloadExistingView;
        public PreloadViewParameters(bool preloadExistingView = false)
        {
            this.preloadExistingView = preloadExistingView;
        }
    }

    /// <summary>
    /// typeToReplace names the view hidden and unloaded by this show, unless keepReplacedViewLoaded
    /// is set. On the Main layer ShowView overwrites it with the current main view's type, and
    /// setting it to the shown type means a self-replace.
    /// </summary>
    public struct ShowViewParameters
    {
        public bool forceTransition;
        public bool keepReplacedViewLoaded;
        public bool skipIntro;
        public bool skipOutro;
        public string introAnimationState;
        public string outroAnimationState;
        public Type typeToReplace;

        public ShowViewParameters(bool forceTransition = false, bool keepReplacedViewLoaded = false, bool skipIntro = false, bool skipOutro = false, Type typeToReplace = null, string introAnimationState = UIModule.DEFAULT_INTRO_ANIMATION_STATE, string outroAnimationState = UIModule.DEFAULT_OUTRO_ANIMATION_STATE)
        {
            this.forceTransition = forceTransition;
            this.keepReplacedViewLoaded = keepReplacedViewLoaded;
            this.skipIntro = skipIntro;
            this.skipOutro = skipOutro;
            this.typeToReplace = typeToReplace;
            this.introAnimationState = introAnimationState;
            this.outroAnimationState = outroAnimationState;
        }
    }

    #endregion
}
