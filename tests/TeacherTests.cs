/*
 * Tests the teacher area, which sits behind an arithmetic gate opened from home after the
 * first-run welcome, and the settings sound toggle. OpenGate, AnswerGate and OpenTeacherScreen
 * build on each other, and each test starts through them or through GameBoot.ToHome in a reset
 * world. HomeCanvas alpha shows whether home is hidden: 0 while the gate or teacher screen is up,
 * 1 once it is back.
 */
using System;
using System.Text.RegularExpressions;
using Core.Interface;
using LEGO.Core.UI.ParentalGate;
using Modules.Sound;
using Modules.UI;
using TMPro;
using UnityEngine;
using Xunit;

public class TeacherTests
{
    /// <summary>
    /// Looked up on every use, since each test rebuilds the world and its HomeScreen.
    /// </summary>
    static CanvasGroup HomeCanvas => GameBoot.UI.GetView<HomeScreen>().GetComponent<CanvasGroup>();

    static bool Revealed(Type view) => GameBoot.UI.IsViewRevealed(view);

    /// <summary>Home (past the first-run welcome), then the teacher button: the gate asks its question.</summary>
    static void OpenGate()
    {
        GameBoot.ToHomePastWelcome();
        Assert.True(Host.Click("TeacherButton"));
        Host.Wait(0.5f);
        // Opening the gate hides home at once, before any answer.
        Assert.Equal(0, HomeCanvas.alpha);
    }

    static void AnswerGate(bool right)
    {
        var question = UnityEngine.Object.FindObjectOfType<ParentalGate>().transform.Find("Question").GetComponent<TextMeshProUGUI>().text;
        // The question holds "a x b" or "a / b"; for example "6 x 7" gives 42 and "9 / 2" gives 4
        // by integer division.
        var m = Regex.Match(question, @"(\d+) ([x/]) (\d+)");
        int a = int.Parse(m.Groups[1].Value), b = int.Parse(m.Groups[3].Value);
        var answer = m.Groups[2].Value == "x" ? a * b : a / b;
        // A wrong answer is the right one plus 1, which can never match.
        Assert.True(Host.Type("GateAnswer", (right ? answer : answer + 1).ToString()));
        Assert.True(Host.Click("GateOK"));
    }

    static void OpenTeacherScreen()
    {
        OpenGate();
        AnswerGate(true);
        // The teacher screen must be revealed within one second of a right answer.
        Assert.True(GameBoot.RunUntil(() => Revealed(typeof(TeacherScreen)), 1));
    }

    [Fact]
    public void TheRightAnswerOpensTheTeacherScreenWhoseGuideOpensItsUrlAndBackReturnsHome()
    {
        OpenTeacherScreen();
        Assert.Equal(EViewLayer.Prompt, GameBoot.UI.GetViewLayer(typeof(TeacherScreen)));
        Assert.Equal(0, HomeCanvas.alpha);

        Assert.True(Host.Click("TeacherGuideButton"));
        Assert.True(GameBoot.RunUntil(() => Revealed(typeof(GenericPrompt)), 1));
        // The guide first asks in a GenericPrompt; no URL opens until it is accepted.
        Assert.Empty(Host.OpenedUrls);
        Assert.True(Host.Click("AcceptButton"));
        Assert.True(GameBoot.RunUntil(() => !GameBoot.UI.IsViewLoaded(typeof(GenericPrompt)), 1));
        Assert.Single(Host.OpenedUrls);

        Assert.True(Host.Click("BackButton"));
        Assert.True(GameBoot.RunUntil(() => !GameBoot.UI.IsViewLoaded(typeof(TeacherScreen)), 1));
        // Back unloads the teacher screen and makes home visible and interactable again.
        Assert.Equal(1, HomeCanvas.alpha);
        Assert.True(HomeCanvas.interactable);
    }

    [Fact]
    public void AWrongAnswerOrAClosedGateBringsHomeBackAndDropsTheTeacherScreen()
    {
        OpenGate();
        AnswerGate(false);
        // The teacher screen must be unloaded after a wrong answer, with home back.
        Assert.True(GameBoot.RunUntil(() => !GameBoot.UI.IsViewLoaded(typeof(TeacherScreen)), 1));
        Assert.Equal(1, HomeCanvas.alpha);

        Assert.True(Host.Click("TeacherButton"));
        Host.Wait(0.5f);
        // Closing the gate without answering must end the same way.
        Assert.True(Host.Click("GateClose"));
        Assert.True(GameBoot.RunUntil(() => !GameBoot.UI.IsViewLoaded(typeof(TeacherScreen)), 1));
        Assert.Equal(1, HomeCanvas.alpha);
    }

    [Fact]
    public void TheTermsButtonHidesTheScreenForTheLegalMenuThatRevealsItOnClosing()
    {
        OpenTeacherScreen();
        Assert.True(Host.Click("TermsButton"));
        Assert.True(GameBoot.RunUntil(() => !GameBoot.UI.IsTransitioning(), 1));
        // The legal menu only deactivates the teacher screen's object, so it is still loaded and
        // can be shown again.
        Assert.False(GameBoot.UI.GetView<TeacherScreen>().gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("LegalWindow(Clone)"));

        // Closing the legal window destroys it and reveals the teacher screen again.
        Assert.True(Host.Click("LegalClose"));
        Assert.True(GameBoot.RunUntil(() => Revealed(typeof(TeacherScreen)), 1));
        Assert.Null(GameObject.Find("LegalWindow(Clone)"));
    }

    [Fact]
    public void TheChineseContentToggleIsSavedAndRaised()
    {
        OpenTeacherScreen();
        var save = GameEngine.Module<ISaveModule>();
        var before = save.ChineseContent;
        var raised = 0;
        Action count = () => raised++;
        // The handler is removed in finally so it cannot count raises from later tests.
        GameEngine.OnChangeChineseContent += count;
        try
        {
            Assert.True(Host.Click("ChineseContentButton"));
            Assert.Equal(!before, save.ChineseContent);
            Assert.Equal(1, raised);
            // The button shows the switch that the next tap makes.
            Assert.True(GameObject.Find(save.ChineseContent ? "Off" : "On").activeInHierarchy);
        }
        finally
        {
            GameEngine.OnChangeChineseContent -= count;
        }
    }

    [Fact]
    public void TheSettingsSoundToggleIsStoredAndSetsTheSoundEffectsVolume()
    {
        GameBoot.ToHome();
        var save = GameEngine.Module<ISaveModule>();
        var sound = GameEngine.Module<ISoundModule>();
        // This ToHome keeps saved settings, so sound is forced on for the toggle to start in its
        // ToggleOn state.
        save.SoundOn = true;
        GameBoot.UI.ShowView(typeof(SettingsPrompt), EViewLayer.Prompt);
        Assert.True(GameBoot.RunUntil(() => Revealed(typeof(SettingsPrompt)), 2));
        // The settings label shows the version with a "v." prefix, unlike the home label.
        Assert.Contains("Version: \"v.1.0[r.1]\"", Host.Screen());
        var toggle = GameObject.Find("SoundButton").GetComponent<Animator>();
        Assert.True(toggle.GetCurrentAnimatorStateInfo(0).IsTag("ToggleOn"));

        Assert.True(Host.Click("SoundButton"));
        // One frame lets the animator enter its new state before the tag is checked.
        Host.Step();
        Assert.False(save.SoundOn);
        Assert.Equal(0, sound.GetVolumeModifier(ESoundType.Sfx));
        Assert.True(toggle.GetCurrentAnimatorStateInfo(0).IsTag("ToggleOff"));

        Assert.True(Host.Click("SoundButton"));
        Assert.True(save.SoundOn);
        // Turning sound back on sets the sound-effects modifier to 100.
        Assert.Equal(100, sound.GetVolumeModifier(ESoundType.Sfx));

        Assert.True(Host.Click("ConfirmButton"));
        Assert.True(GameBoot.RunUntil(() => !GameBoot.UI.IsViewLoaded(typeof(SettingsPrompt)), 1));
    }
}
