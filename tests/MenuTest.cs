/*
 * Checks main menu behaviour through button presses and the screen text. Pop-ups show one at a
 * time with their icon and rockets, and the menu comes back after the last. The player name is
 * saved and passed to Photon, and sound toggles. A user data reset needs a yes and clears stars,
 * times, unlocks and name. Quit sets a request flag.
 */
using UnityEngine;
using Xunit;

public class MenuTest : GameTest
{
    [Fact]
    public void PopupsShowOneAtATimeWithIconAndFireworksAndTheMenuComesBackAfterTheLast()
    {
        // Two events are queued, but only the first is shown until it is closed.
        GameEventManager.getInstance().addGameEvent(new UnlockedStyle("Red Color"));
        GameEventManager.getInstance().addGameEvent(new DailyCompleted(3));
        Do("wait 0.1");
        string first = Screen();
        Assert.Contains("PopupMessage: unlocked Red Color", first);
        Assert.Contains("Rockets/Rocket1: *", first);
        // The main menu stays hidden while a pop-up is open.
        Assert.DoesNotContain("MainMenu/Solo", first);
        GameEventViewer viewer = Find<GameEventViewer>();
        // A style unlock shows the viewer's style sprite as its icon.
        Assert.Same(viewer.style, viewer.styleImage.sprite);
        Do("press PopupClose Button.onClick", "wait 0.1");
        Assert.Contains("PopupMessage: You just earned 3 multiplayer tickets by completing a daily quest", Screen());
        Assert.DoesNotContain("MainMenu/Solo", Screen());
        Do("press PopupClose Button.onClick", "wait 0.1");
        // Closing the last pop-up brings the menu back.
        Assert.Contains("MainMenu/Solo: Solo", Screen());
    }

    [Fact]
    public void PlayerNameIsSavedAndUsedOnline()
    {
        Do("press PlayerName PlayerNameInput.OnEndEdit Alice");
        // Reloading the menu shows the name read back from storage.
        Play.LoadMenu();
        Assert.Contains("Controls/PlayerName: Alice", Screen());
        Assert.Equal("Alice", PhotonNetwork.playerName);
    }

    [Fact]
    public void SoundTogglesOffAndOn()
    {
        Do("press Sound SoundToggle.OnClick");
        Assert.Equal(0, AudioListener.volume);
        // Muted, the button text takes the disabled colour.
        Assert.Equal(Find<SoundToggle>().disabledTextColor.r, Find<SoundToggle>().textComponent.color.r);
        Do("press Sound SoundToggle.OnClick");
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void ResetClearsTheUserDataOnlyAfterYes()
    {
        // A 4 s best time on Tutorial 1 gives the 3 stars seen below.
        BestTimes(4, "Tutorial1");
        // The pop-ups from the new best time are cleared so they do not cover the dialog.
        ClosePopups();
        Do("press PlayerName PlayerNameInput.OnEndEdit Alice", "press Options Button.onClick", "press ResetButton ResetUserData.OnClick");
        Assert.Contains("dialog: Do you really want to reset | the userdata?", Screen());
        // "No" leaves the data alone: the stars are still 3.
        Do("dialog No");
        Assert.Contains("MainMenu/Stars: 3", Screen());
        Do("press ResetButton ResetUserData.OnClick", "dialog Yes", "wait 0.1");
        // After "Yes" the stars drop to 0 and the dialog is gone.
        Assert.Contains("MainMenu/Stars: 0", Screen());
        Assert.DoesNotContain("dialog:", Screen());
        // The open menu shows the reset game at once.
        Do("press Solo Solo.OnClick", "wait 0.1");
        string menu = Screen();
        Assert.DoesNotContain("BestTime:", menu);
        Assert.DoesNotContain("unlocked", menu);
        Assert.DoesNotContain("Alice", menu);
        // With the stars gone, the second level is locked again.
        Assert.Contains("Pack1Level2/Locked: locked", menu);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Do("press Quit QuitGame.OnClick");
        // Quit sets EngineHost.QuitRequested, which the test reads.
        Assert.True(EngineHost.QuitRequested);
    }
}
