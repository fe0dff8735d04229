/*
 * Checks the main menu scene by driving a Player with scripted clicks and waits, then reading its
 * text Screenshot, PlayerPrefs and components. Level progress lives in the PlayerPrefs key
 * "Levels". Tests set that key and call Reload so the menu reads it again. The cases cover the
 * panel buttons, locking of levels and vehicles, vehicle choice leading into a level, the sound
 * and music toggles, the engine sound's mute rule and the FPS counter.
 */
using UnityEngine;
using Xunit;

// Menus, level and vehicle choice, options and sound, the FPS counter.
public class MenuTests
{
    // Loads the scene again, as coming back to it would.
    static void Reload()
    {
        Application.LoadLevel(Application.loadedLevel);
        // Tests read the screen straight after Reload, for example to check that saved sound
        // settings survived, so they rely on these two frames having run first.
        Engine.Frame();
        Engine.Frame();
    }

    [Fact]
    public void MenuButtonsSlideThePanelsInAndOut()
    {
        var player = new Player();
        player.Do("click Play");
        // Each panel has its own Back button, so every step returns to the menu before the next
        // panel is opened.
        Assert.Contains("in view: Levels panel\n", player.Screenshot());
        player.Do("click Back levels", "click Options");
        Assert.Contains("in view: Options panel\n", player.Screenshot());
        player.Do("click Back options", "click Credits");
        Assert.Contains("in view: Credits panel\n", player.Screenshot());
        player.Do("click Back credits");
        Assert.Contains("in view: Menu panel\n", player.Screenshot());
        player.Do("click Exit");
        // After Exit the whole screenshot is just the quit line, so this uses Equal rather than
        // Contains.
        Assert.Equal("quit\n", player.Screenshot());
    }

    [Fact]
    public void LevelsAboveProgressPlusOneAreLockedAndGreyed()
    {
        var player = new Player();
        player.Do("click Play", "click Level 2");
        string screen = player.Screenshot();
        Assert.Contains("in view: Levels panel\n", screen);
        // With no saved progress, only Level 1 and Vehicle 0 are open. Clicking the locked Level 2
        // leaves the Levels panel in view and stores no "Level" key.
        Assert.Contains("locked: Level 2, Level 3, Vehicle 1\n", screen);
        Assert.Equal(0.4f, GameObject.Find("Level 3 sprite").GetComponent<tk2dSlicedSprite>().color.a);
        Assert.False(PlayerPrefs.HasKey("Level"));

        // Progress 1 opens Levels 1 and 2, and Level 3 stays locked. The menu only sees the new
        // value after Reload.
        PlayerPrefs.SetInt("Levels", 1);
        Reload();
        player.Do("click Play", "click Level 2");
        screen = player.Screenshot();
        Assert.Contains("locked: Level 3, Vehicle 1\n", screen);
        Assert.Contains("in view: Vehicles panel\n", screen);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void VehicleChoiceWaitsForProgressThenLoadsTheChosenLevel()
    {
        var player = new Player();
        player.Do("click Play", "click Level 1", "click Vehicle 1");
        string screen = player.Screenshot();
        Assert.Contains("== Main menu\n", screen);
        // Vehicle 1 is locked, so the click keeps the main menu. Its label reads "1/2", and the
        // FPS text is still empty because half a second has not passed.
        Assert.Contains("texts: FPS \"\", Vehicle 1 label \"1/2\"\n", screen);

        player.Do("click Vehicle 0");
        screen = player.Screenshot();
        Assert.Contains("== Level1\n", screen);
        Assert.Contains("prefs: Level=1 Vehicle=0\n", screen);

        // Raising progress to 2 in game unlocks every level and Vehicle 1 once the main menu is
        // built again.
        PlayerPrefs.SetInt("Levels", 2);
        player.Do("click Menu", "click Main menu");
        Assert.Contains("locked: \n", player.Screenshot());
    }

    [Fact]
    public void SoundAndMusicTogglesSaveAndHoldTheSettings()
    {
        var player = new Player();
        // Toggles are saved as the strings "True" and "False", and turning sounds off also
        // disables the tk2d UI audio manager.
        player.Do("click Options", "click Music", "click Sounds");
        string screen = player.Screenshot();
        Assert.Contains("Sounds: off\nMusic: off\n", screen);
        Assert.Contains("music: muted\n", screen);
        Assert.Contains("music=False sounds=False", screen);
        Assert.False(tk2dUIAudioManager.Instance.enabled);
        player.Do("click Back options");
        // Sounds are off, so the Back click plays nothing.
        Assert.Contains("sounds: \n", player.Screenshot());

        Reload();
        screen = player.Screenshot();
        Assert.Contains("Sounds: off\nMusic: off\n", screen);
        Assert.Contains("music: muted\n", screen);
        player.Do("click Options", "click Sounds", "click Music", "click Back options");
        screen = player.Screenshot();
        Assert.Contains("Sounds: on\nMusic: on\n", screen);
        // Options and Sounds are clicked while sounds are still off, so only the Music and Back
        // clicks are heard.
        Assert.Contains("music: on\nsounds: click, click\n", screen);
        Assert.True(tk2dUIAudioManager.Instance.enabled);
    }

    [Fact]
    public void EngineSoundUnmutesOnlyWhileSoundsAreOnOrUnsaved()
    {
        var player = new Player();
        player.Do("click Play", "click Level 1", "click Vehicle 0");
        GameObject torso = GameObject.Find("Torso");
        AudioSource engine = torso.GetComponent<AudioSource>();
        // The source is muted before each PlaySound, so the assertion shows PlaySound's own
        // effect. With no "sounds" key saved at all, it unmutes.
        engine.mute = true;
        torso.SendMessage("PlaySound", engine.clip);
        Assert.False(engine.mute);

        engine.mute = true;
        // A saved "False" keeps the engine muted, including after Start.
        PlayerPrefs.SetString("sounds", "False");
        torso.SendMessage("PlaySound", engine.clip);
        Assert.True(engine.mute);
        player.Do("click Start");
        Assert.Contains("engine silent\n", player.Screenshot());

        PlayerPrefs.SetString("sounds", "True");
        torso.SendMessage("PlaySound", engine.clip);
        Assert.False(engine.mute);
    }

    [Fact]
    public void FpsCounterShowsTheFrameRateAfterHalfASecond()
    {
        var player = new Player();
        player.Do("wait 0.5");
        // Before half a second the counter text is empty, as the vehicle test shows.
        Assert.Contains("FPS \"60.00 FPS\"", player.Screenshot());
    }
}
