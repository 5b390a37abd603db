/*
 * Opens the solo chooser and checks what it shows per level: name, star times, best time and star
 * image, and locks with the reason given when a locked level is tapped. Saved best times then
 * raise the star count and unlock levels, with pop-ups that are not repeated on the next visit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChooserTest : GameTest
{
    /// <summary>
    /// Returns the LevelHandler of the chooser slot with that name.
    /// </summary>
    static LevelHandler Slot(string name) { return GameObject.Find(name).GetComponent<LevelHandler>(); }

    [Fact]
    public void ChooserShowsTimesStarsAndLocksAndSaysWhyALevelIsLocked()
    {
        Do("press Solo Solo.OnClick");
        string chooser = Screen();
        Assert.Contains("Pack1Level1/Name: Tutorial 1\nPack1Level1/Time2Stars: 0:08.00\nPack1Level1/Time3Stars: 0:05.00", chooser);
        Assert.Contains("Pack1Level2/RequiredStars: 1\nPack1Level2/Locked: locked", chooser);
        // With no best time yet, the slot shows the zero-star image.
        Assert.Same(Find<LevelChooserHandler>().starImage0, Slot("Pack1Level1").bestTimeImage.sprite);
        Do("press Pack1Level2 LevelHandler.unlockLevel");
        Assert.Contains("Messages/MessageText: 1 stars required", Screen());
        Do("wait 2.1");
        Assert.DoesNotContain("MessageText", Screen());

        // 4 s beats the 5.00 three-star time, so four levels at 3 stars give the 12 stars checked
        // below.
        BestTimes(4, "Tutorial1", "Tutorial2", "Tutorial3", "Tutorial4");
        Assert.Equal(new[] { "unlocked Ring Particel" }, ClosePopups());
        Do("press Solo Solo.OnClick");
        // The level unlocks are reported when the chooser opens, not on the menu.
        Assert.Equal(new[] { "unlocked Tutorial 2", "unlocked Tutorial 3", "unlocked Tutorial 4", "unlocked Tutorial 5" }, ClosePopups());
        string earned = Screen();
        Assert.Contains("MainMenu/Stars: 12", earned);
        Assert.Contains("Pack1Level1/BestTime: 0:04.00", earned);
        Assert.Same(Find<LevelChooserHandler>().starImage3, Slot("Pack1Level1").bestTimeImage.sprite);
        // The second pack is locked by purchase, so tapping it points to the shop item.
        Do("press Pack2Level1 LevelHandler.unlockLevel");
        string locked = Screen();
        Assert.Contains("Messages/MessageText: buy City level pack", locked);
        Assert.Contains("LevelPackItem1/name: City", locked);

        Play.LoadMenu();
        Do("press Solo Solo.OnClick");
        // A second visit repeats none of the unlock pop-ups.
        Assert.Empty(ClosePopups());
    }
}
