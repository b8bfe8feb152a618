/*
 * Tests for audio, UI windows, scene loading, menu actions and small UI components, each built on
 * GameTest's fresh engine and captured console. A test starts the game where it needs to, moves
 * simulated time on with Engine.Run or Engine.Frame, and then checks state on singletons such as
 * AudioManager and GlobalListener or counts lines the game printed. Objects a scene does not
 * supply are built in the test. The Window helper makes an inactive, animated panel, so a test
 * decides exactly when it opens. Many checks fall just before and just after a moment, which fixes
 * how long a fade, a transition or a source lasts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class AudioTests : GameTest
{
    [Fact]
    public void MusicCrossfadesAndTheSameTrackIsNotRestarted()
    {
        Intro();
        var audio = AudioManager.Instance;
        audio.DisplayMusic(AssetLibrary.Instance.winMusic);
        // After 0.05 s the fade-in is still below full volume, and by 0.25 s in total it has
        // reached 1, so the crossfade ends between those two times.
        Engine.Run(0.05f);
        Assert.True(audio.musicSource.volume < 1);
        Engine.Run(0.2f);
        Assert.Equal(1, audio.musicSource.volume);
        // Asking again for the track that is already playing must not restart it, so its print
        // count stays at one after another 0.3 s.
        audio.DisplayMusic(AssetLibrary.Instance.winMusic);
        Engine.Run(0.3f);
        Assert.Equal(1, Count("AudioManager: plays winMusic"));
    }

    [Fact]
    public void RandomPlaybackGoesOnTrackAfterTrack()
    {
        Gameplay();
        var audio = AudioManager.Instance;
        var library = AssetLibrary.Instance;
        // A list holding only the current track still turns random playback on, which
        // keepPlayRandom shows after one frame.
        audio.DisplayRandomMusic(new List<CMS_Music> { audio.lastMusic }, true);
        Engine.Frame();
        Assert.True(audio.keepPlayRandom);
        audio.DisplayRandomMusic(new List<CMS_Music> { library.idleMusic, library.breakMusic }, true);
        Engine.Run(61);
        // Printed covers everything since the test began, including any track started while
        // Gameplay loaded, so four is the total for both names together.
        Assert.Equal(4, Count("plays idleMusic") + Count("plays breakMusic"));
    }

    [Fact]
    public void EachSoundHasItsOwnSourceForEightSeconds()
    {
        Intro();
        var audio = AudioManager.Instance;
        // Counts the AudioSource components on the manager's own object, read through the engine's
        // components list.
        Func<int> sources = () => audio.gameObject.components.OfType<AudioSource>().Count();
        audio.DisplaySFX(AssetLibrary.Instance.ballSFX);
        audio.DisplaySFX(AssetLibrary.Instance.ballSFX);
        // Two DisplaySFX calls raise the count to four, and it falls back to two between 7.9 s and
        // 8.1 s, so each sound's source is removed about eight seconds after it was added.
        Assert.Equal(4, sources());
        Engine.Run(7.9f);
        Assert.Equal(4, sources());
        Engine.Run(0.2f);
        Assert.Equal(2, sources());
    }
}

public class WindowTests : GameTest
{
    /// <summary>
    /// Builds a panel that starts inactive, with an Animator for the window's triggers and a
    /// default Button that gets focus when the window becomes current.
    /// </summary>
    private static UIWindow Window(string _name, bool _closable)
    {
        var panel = new GameObject(_name);
        panel.SetActive(false);
        panel.AddComponent<Animator>();
        var window = panel.AddComponent<UIWindow>();
        window.isClosable = _closable;
        window.defaultBtn = new GameObject(_name + "Button").AddComponent<Button>();
        return window;
    }

    [Fact]
    public void BackClosesTheTopWindowAndFocusesTheOneBelow()
    {
        Intro();
        var listener = GlobalListener.Instance;
        UIWindow first = Window("First", true), second = Window("Second", true), panel = Window("Panel", false);
        first.AnimateIn(windowAnimationType.slideLeftIn, false);
        second.AnimateIn(windowAnimationType.fadeIn, false);
        // Opening the same window twice must add it to the list only once.
        second.AnimateIn(windowAnimationType.fadeIn, false);
        // A window with isClosable false is kept out of currentWindows, as the next assertion
        // shows.
        panel.AnimateIn(windowAnimationType.slideTopIn, false);
        Assert.Equal(new[] { first, second }, listener.currentWindows);
        Assert.Same(second, listener.currentWindow);
        Engine.Frame();
        // The message sent by name and the direct call further down both reach PerformBackAction.
        GameObject.Find("GlobalListener").SendMessage("PerformBackAction");
        // After 0.3 s the top window has animated out and gone inactive, the unclosable panel
        // stays open, and focus moves to the first window's default button.
        Engine.Run(0.3f);
        Assert.False(second.gameObject.activeSelf);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Same(first, listener.currentWindow);
        Assert.Same(first.defaultBtn.gameObject, EventSystem.current.currentSelectedGameObject);
        // The printed triggers follow the animation types passed in: SlideLeftIn when first opens,
        // and FadeOut when the back action closes a window that opened with fadeIn.
        Assert.Contains("First: trigger SlideLeftIn", Printed);
        Assert.Contains("Second: trigger FadeOut", Printed);
        // When the only window left can't be closed, the back action leaves it open.
        first.isClosable = false;
        listener.PerformBackAction();
        Engine.Run(0.3f);
        Assert.True(first.gameObject.activeSelf);
    }

    [Fact]
    public void OpeningDuringACloseWaitsForItAndTheClickLockFollows()
    {
        Intro();
        var window = Window("Window", true);
        // ClickLock sits two levels below the window; with withLock set, the assertions show it is
        // switched on during the close and off again once the window is open.
        window.withLock = true;
        var holder = new GameObject("Holder");
        holder.transform.SetParent(window.transform);
        var clickLock = new GameObject("ClickLock");
        clickLock.transform.SetParent(holder.transform);
        window.AnimateIn(windowAnimationType.fadeIn, false);
        Assert.False(clickLock.activeSelf);
        window.AnimateOut(windowAnimationType.fadeOut, false);
        Assert.True(clickLock.activeSelf);
        // AnimateIn during a close is held back: at 0.25 s the window is still inactive, and at
        // 0.5 s it is open and current again.
        window.AnimateIn(windowAnimationType.fadeIn, false);
        Engine.Run(0.25f);
        Assert.False(window.gameObject.activeSelf);
        Engine.Run(0.25f);
        Assert.True(window.gameObject.activeSelf);
        Assert.False(clickLock.activeSelf);
        Assert.Same(window, GlobalListener.Instance.currentWindow);
        // FadeOut has to be printed before the last FadeIn, which proves the reopen ran after the
        // close.
        Assert.True(Printed.IndexOf("Window: trigger FadeOut") < Printed.LastIndexOf("Window: trigger FadeIn"));
    }

    [Fact]
    public void CustomCodesRunTheirTriggersAndEvents()
    {
        Intro();
        var window = Window("Window", false);
        int opened = 0, closed = 0;
        window.openEvent.AddListener(() => opened++);
        window.closeEvent.AddListener(() => closed++);
        // The two-letter codes SRI and SBO map to SlideRightIn and SlideBottomOut, and each call
        // fires its own event exactly once.
        window.AnimateInCustom("SRI");
        window.AnimationOutCustom("SBO");
        Assert.Equal((1, 1), (opened, closed));
        Assert.Contains("Window: trigger SlideRightIn", Printed);
        Assert.Contains("Window: trigger SlideBottomOut", Printed);
        // A passed animation type decides the trigger even over the code FI, and an unrecognised
        // code with no type gives an empty string.
        Assert.Equal("SlideTopOut", window.GetTriggerString("FI", windowAnimationType.slideTopOut));
        Assert.Equal("", window.GetTriggerString("XX"));
    }

    [Fact]
    public void ClearingTheListRunsCloseEventsOnlyWhenAsked()
    {
        Intro();
        var listener = GlobalListener.Instance;
        var window = Window("Window", true);
        int closed = 0;
        window.closeEvent.AddListener(() => closed++);
        window.AnimateIn(windowAnimationType.fadeIn, false);
        // With false the list is emptied and closeEvent does not run; with true the window is also
        // closed, so its event runs once and FadeOut is printed.
        listener.ClearWindowList(false);
        Assert.Empty(listener.currentWindows);
        Assert.Equal(0, closed);
        window.AnimateIn(windowAnimationType.fadeIn, false);
        listener.ClearWindowList(true);
        Assert.Empty(listener.currentWindows);
        Assert.Equal(1, closed);
        Assert.Contains("Window: trigger FadeOut", Printed);
    }
}

public class MenuTests : GameTest
{
    [Fact]
    public void LoadAskedDuringATransitionRunsAfterIt()
    {
        Gameplay();
        Engine.Run(0.2f);
        var scenes = ManageScenes.Instance;
        // The first request starts a reload and the second, made during that transition, waits.
        // The count of "scene Gameplay" goes from the one Gameplay made to two and then to three,
        // and the transition flag only drops after the second load.
        scenes.LoadScene(2);
        scenes.LoadScene(2);
        Engine.Run(2.2f);
        Assert.True(scenes.isOnTransition);
        Assert.Equal(2, Count("scene Gameplay"));
        Engine.Run(2.2f);
        Assert.False(scenes.isOnTransition);
        Assert.Equal(3, Count("scene Gameplay"));
    }

    [Fact]
    public void SentMenuActionsOpenTheSiteResetPrefsAndQuit()
    {
        // Each send line names an object, a method and, optionally, an argument. All three print
        // at time 0.00 because no wait comes before them.
        Console.SetIn(new StringReader("send ManageScenes GoToWebsite https://example.org\nsend ManageScenes ResetHighScore\nsend ManageScenes QuitGame\nwait 1\n"));
        Program.Main();
        Assert.Contains("0.00 open https://example.org\n", Printed);
        Assert.Contains("0.00 PlayerPrefs cleared\n", Printed);
        // Quit ends the run, so it is the last line printed even though a wait follows it.
        Assert.EndsWith("0.00 quit\n", Printed);
    }

    [Fact]
    public void DebugSpawnsRegisterAsBallAndBasket()
    {
        Gameplay();
        GameObject.Find("DebugTool").SendMessage("SpawnBall");
        GameObject.Find("DebugTool").SendMessage("SpawnBasket");
        // After one frame the debug spawns fill both player slots in GameplayManager without
        // anyone joining.
        Engine.Frame();
        Assert.Equal(PlayerType.ball, GameplayManager.Instance.ball.type);
        Assert.Equal(PlayerType.basket, GameplayManager.Instance.basket.type);
        Assert.Equal(2, GameplayManager.Instance.players.Count);
    }
}

public class ComponentTests : GameTest
{
    [Fact]
    public void ButtonSoundsOnHoverSelectClickAndSubmit()
    {
        Intro();
        var button = new GameObject("Button").AddComponent<Button>();
        button.gameObject.AddComponent<ButtonDisplay>();
        // Once ButtonDisplay is added, the button has an EventTrigger, whose handlers are called
        // here directly with null event data.
        var trigger = button.GetComponent<EventTrigger>();
        trigger.OnPointerEnter(null);
        Assert.Same(button.gameObject, EventSystem.current.currentSelectedGameObject);
        trigger.OnPointerClick(null);
        trigger.OnSubmit(null);
        // Hovering plays the hover sound once and also selects the button; clicking and submitting
        // each play the click sound.
        Assert.Equal(1, Count("plays defaultHoverSound"));
        Assert.Equal(2, Count("plays defaultClickSound"));
    }

    [Fact]
    public void InputHintShowsTheIconOfTheCurrentInputType()
    {
        Intro();
        var library = AssetLibrary.Instance;
        var display = UnityEngine.Object.Instantiate(library.inputNavigationObject).GetComponent<InputNavigationDisplay>();
        var input = ScriptableObject.CreateInstance<CMS_InputNavigation>();
        input.inputName = "Jump";
        input.keyboardIcon = new Sprite();
        input.gamepadIcon = new Sprite();
        display.Display(input);
        Assert.Equal("Jump", display.text.text);
        Assert.Same(input.keyboardIcon, display.icon.sprite);
        // With the default input type the keyboard icon shows; after switching to index 1 of
        // allInputTypes, displaying again shows the gamepad icon.
        library.currentInputType = library.allInputTypes[1];
        display.Display(input);
        Assert.Same(input.gamepadIcon, display.icon.sprite);
    }

    [Fact]
    public void DropdownSampleShowsBothValuesOrTheError()
    {
        var sample = new GameObject("Sample").AddComponent<DropdownSample>();
        var text = sample.gameObject.AddComponent<TextMeshProUGUI>();
        TMP_Dropdown plain = new GameObject("Plain").AddComponent<TMP_Dropdown>(), withPlaceholder = new GameObject("WithPlaceholder").AddComponent<TMP_Dropdown>();
        // The three fields are private and non-static, so reflection sets them on this instance.
        foreach (var (field, value) in new (string, object)[] { ("text", text), ("dropdownWithoutPlaceholder", plain), ("dropdownWithPlaceholder", withPlaceholder) })
        {
            typeof(DropdownSample).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sample, value);
        }
        plain.value = 2;
        // With -1 on the dropdown that has a placeholder, OnButtonClick writes the error instead
        // of the values.
        withPlaceholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
        withPlaceholder.value = 1;
        sample.OnButtonClick();
        // The plain dropdown's value comes first and the placeholder dropdown's second, giving "2
        // - 1".
        Assert.Equal("Selected values:\n2 - 1", text.text);
    }
}
