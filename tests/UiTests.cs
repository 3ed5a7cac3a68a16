/*
 * Checks the UI module's view handling and a few stand-alone UI components. UiTests boots the
 * game, issues show, hide, reveal, close and preload calls, and reads back the module's state, the
 * screen text, the log and each canvas's sorting order. It polls with GameBoot.RunUntil because
 * views pass through intro and outro transitions over frames. SmallUiPartTests builds bare
 * GameObjects, sets private fields by reflection and steps frames so each component's own update
 * runs.
 */
using System;
using System.Linq;
using Core.Interface;
using Modules.UI;
using UnityEngine;
using Xunit;

public class UiTests
{
    static IUIModule UI => GameBoot.UI;

    /// <summary>
    /// Blocks until the module reports the view revealed, failing with the game log attached if
    /// that exceeds the limit of 5 passed to RunUntil.
    /// </summary>
    static void Show(Type type, EViewLayer layer, IViewInfo info = null)
    {
        UI.ShowView(type, layer, info);
        Assert.True(GameBoot.RunUntil(() => UI.IsViewRevealed(type), 5), type + " is not revealed:\n" + string.Join("\n", GameBoot.Log));
    }

    /// <summary>
    /// Each layer sorts in its own band: Main in 1000–1999 and Prompt in 2000–2999, which keeps a
    /// prompt above the main view.
    /// </summary>
    static int Order<T>() where T : IView => UI.GetView<T>().Visual.GetComponent<Canvas>().sortingOrder;

    [Fact]
    public void AMainViewIsReplacedNotClosedAndAPromptSortsInItsBandAboveIt()
    {
        GameBoot.ToHomePastWelcome();
        // Closing the main view is refused with a logged error and home stays revealed; a main
        // view leaves only by being replaced.
        UI.CloseView(typeof(HomeScreen));
        Host.Wait(1);
        Assert.Contains("Error: Closing the Main view is not allowed. Show another main instead.", GameBoot.Log);
        Assert.True(UI.IsViewRevealed(typeof(HomeScreen)));

        Show(typeof(GenericPrompt), EViewLayer.Prompt, new GenericPromptViewInfo("Hello"));
        Assert.InRange(Order<HomeScreen>(), 1000, 1999);
        Assert.InRange(Order<GenericPrompt>(), 2000, 2999);
        Assert.Contains("Title: \"Hello\"", Host.Screen());

        // StartButton replaces the main view, which unloads home, while the prompt on its own
        // layer stays revealed across the swap.
        Assert.True(Host.Click("StartButton"));
        Assert.True(GameBoot.RunUntil(() => UI.IsViewRevealed(typeof(ActivityTypeSelectionScreen)), 5));
        Assert.IsType<ActivityTypeSelectionScreen>(UI.MainView);
        Assert.False(UI.IsViewLoaded(typeof(HomeScreen)));
        Assert.True(UI.IsViewRevealed(typeof(GenericPrompt)));
        Assert.InRange(Order<ActivityTypeSelectionScreen>(), 1000, 1999);

        // The main view replacing itself leaves only the new instance, on its layer and for the back key.
        var replaced = UI.GetView<ActivityTypeSelectionScreen>();
        Assert.True(GameBoot.RunUntil(() => !UI.IsTransitioning(), 5));
        UI.ShowView(typeof(ActivityTypeSelectionScreen), EViewLayer.Main, null, new ShowViewParameters(typeToReplace: typeof(ActivityTypeSelectionScreen)));
        Assert.True(GameBoot.RunUntil(() => !UI.IsTransitioning(), 5));
        Assert.NotSame(replaced, UI.GetView<ActivityTypeSelectionScreen>());
        // One child under the layer's parent and one entry in the private activeViews list show
        // the old instance left both the scene and the module's records.
        Assert.Equal(1, UI.GetView<ActivityTypeSelectionScreen>().Visual.transform.parent.childCount);
        var activeViews = (System.Collections.IList)typeof(UIModule).GetField("activeViews", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UI);
        Assert.Single(activeViews.Cast<IView>(), v => v is ActivityTypeSelectionScreen);

        // A preload of a loaded view loads it again when asked to.
        var loads = 0;
        // Passing true makes the already loaded prompt load again, so the listener counts exactly
        // one load.
        UI.OnViewLoaded(typeof(GenericPrompt)).AddListener(() => loads++);
        UI.PreloadView(typeof(GenericPrompt), EViewLayer.Prompt, null, new PreloadViewParameters(true));
        Assert.True(GameBoot.RunUntil(() => loads == 1, 2));
    }

    /// <summary>A hide without its outro, a reveal and a close leave nothing behind: the back key then reaches home.</summary>
    [Fact]
    public void AViewHidesRevealsAndClosesAndTheBackKeyThenReachesTheViewBelow()
    {
        GameBoot.ToHomePastWelcome();
        Show(typeof(GenericPrompt), EViewLayer.Prompt, new GenericPromptViewInfo("Hello"));
        // A normal hide plays its outro, then deactivates the visual but keeps the view loaded, so
        // RevealView brings back the same instance.
        UI.HideView(typeof(GenericPrompt));
        Assert.True(GameBoot.RunUntil(() => !UI.IsTransitioning(), 5));
        Assert.False(UI.GetView<GenericPrompt>().Visual.activeSelf);
        Assert.True(UI.IsViewLoaded(typeof(GenericPrompt)));

        UI.RevealView(typeof(GenericPrompt));
        Assert.True(GameBoot.RunUntil(() => UI.IsViewRevealed(typeof(GenericPrompt)) && !UI.IsTransitioning(), 5));
        // With skipOutro, IsViewRevealed is already false without waiting for a transition.
        UI.HideView(typeof(GenericPrompt), new HideViewParameters(skipOutro: true));
        Assert.False(UI.IsViewRevealed(typeof(GenericPrompt)));
        UI.RevealView(typeof(GenericPrompt));
        Assert.True(GameBoot.RunUntil(() => UI.IsViewRevealed(typeof(GenericPrompt)) && !UI.IsTransitioning(), 5));

        UI.CloseView(typeof(GenericPrompt));
        Assert.True(GameBoot.RunUntil(() => !UI.IsViewLoaded(typeof(GenericPrompt)), 5));
        Assert.DoesNotContain("GenericPrompt", Host.Screen());
        // Only the home main view is left, so Escape reaches its back handling, which moves the
        // app to the background, as the log shows.
        Host.PressKey(KeyCode.Escape);
        Host.Step(2);
        Assert.Contains("Log: Android: the activity moves to the background", GameBoot.Log);
    }

    [Fact]
    public void ATwoButtonPromptRunsItsAcceptAndRejectCallbacksAndTheBackKeyRejects()
    {
        GameBoot.ToHomePastWelcome();
        var calls = "";
        // The factory gives each show a fresh info object, and the callbacks append A or R to a
        // trace.
        Func<GenericPromptViewInfo> info = () => new GenericPromptViewInfo("Sure?", "", true, callbackAcceptButton: () => calls += "A", callbackRejectButton: () => calls += "R");

        foreach (var button in new[] { "AcceptButton", "RejectButton" })
        {
            Show(typeof(GenericPrompt), EViewLayer.Prompt, info());
            Assert.True(GameBoot.RunUntil(() => !UI.IsTransitioning(), 5));
            Assert.True(Host.Click(button));
            Assert.True(GameBoot.RunUntil(() => !UI.IsViewLoaded(typeof(GenericPrompt)), 5));
        }
        Show(typeof(GenericPrompt), EViewLayer.Prompt, info());
        // Escape on a two-button prompt runs its reject callback, the last R in ARR. It closes
        // only the prompt: the app is not backgrounded.
        Host.PressKey(KeyCode.Escape);
        Assert.True(GameBoot.RunUntil(() => !UI.IsViewLoaded(typeof(GenericPrompt)), 5));

        Assert.Equal("ARR", calls);
        Assert.DoesNotContain("Log: Android: the activity moves to the background", GameBoot.Log);
        Assert.True(UI.IsViewRevealed(typeof(HomeScreen)));
    }

    [Fact]
    public void TheTransitionCoverRunsItsCallbackOnceOnIntroDone()
    {
        GameBoot.ToHomePastWelcome();
        var calls = 0;
        // The callback waits for the cover's intro to end: not called after 0.3, called by 0.8.
        UI.ShowView(typeof(TransitionScreen), EViewLayer.Modal, new TransitionScreenViewInfo(() => calls++));
        Host.Wait(0.3f);
        Assert.Equal(0, calls);
        Host.Wait(0.5f);
        Assert.Equal(1, calls);

        // A second IntroDone does not call the callback again.
        UI.GetView<TransitionScreen>().GetComponent<TriggerAnimationEvent>().TriggerEvent("IntroDone");
        Assert.Equal(1, calls);
        UI.CloseView(typeof(TransitionScreen));
        Assert.True(GameBoot.RunUntil(() => !UI.IsViewLoaded(typeof(TransitionScreen)), 5));
    }
}

/// <summary>The small UI parts that prefabs and scenes place, each running its own rule.</summary>
public class SmallUiPartTests
{
    /// <summary>
    /// If the field name is misspelled, GetField returns null and SetValue throws.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

    [Fact]
    public void SwipesUniqueObjectsAndLoopingMovesFollowTheirRules()
    {
        Host.Reset();

        // A swipe reports its direction; a diagonal one goes to the vertical axis.
        var swipe = new GameObject("Swipe").AddComponent<SwipeGestureRecognizer>();
        // SwipeCompleteCallback is a private nested type, so the list is built with
        // MakeGenericType and its fields are filled by reflection.
        var callbackType = typeof(SwipeGestureRecognizer).GetNestedType("SwipeCompleteCallback", System.Reflection.BindingFlags.NonPublic);
        var callbacks = (System.Collections.IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(callbackType));
        var swiped = "";
        foreach (var direction in new[] { "Up", "Left" })
        {
            var callback = Activator.CreateInstance(callbackType, true);
            var action = new UnityEngine.Events.UnityEvent();
            action.AddListener(() => swiped += direction);
            callbackType.GetField("action").SetValue(callback, action);
            callbackType.GetField("swipeDirection").SetValue(callback, Enum.Parse(callbackType.GetField("swipeDirection").FieldType, direction));
            callbacks.Add(callback);
        }
        Set(swipe, "onSwipeCompleteCallbacks", callbacks);
        // (-50, 10) is mostly horizontal, so it gives Left. (30, 30) has equal axes and gives Up,
        // so the trace reads LeftUp.
        Assert.True(Host.Drag("Swipe", new Vector2(-50, 10)));
        Assert.True(Host.Drag("Swipe", new Vector2(30, 30)));
        Assert.Equal("LeftUp", swiped);

        // A second object of the same name is a copy, and it removes itself.
        var first = new GameObject("Unique");
        first.AddComponent<UniqueObject>();
        var copy = new GameObject("Unique");
        copy.AddComponent<UniqueObject>();
        // After one step the second object of the same name has destroyed itself, and a destroyed
        // Unity object converts to false.
        Host.Step();
        Assert.True(first);
        Assert.False(copy);

        // A looping move jumps back to its start once its duration has passed.
        var mover = new GameObject("Mover");
        var loop = mover.AddComponent<MoveLoopAnimation>();
        // Starting at the origin with duration 1 and end x 10, the mover is near x 5 at 0.5. At
        // 1.1 it has wrapped to the start and run about a tenth again, near x 1.
        Set(loop, "animDuration", 1f);
        Set(loop, "endingPosition", new Vector3(10, 0, 0));
        Host.Wait(0.5f);
        Assert.InRange(mover.transform.localPosition.x, 4f, 6f);
        Host.Wait(0.6f);
        Assert.InRange(mover.transform.localPosition.x, 0f, 2f);
    }
}
