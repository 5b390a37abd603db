/*
 * Drives the menus to check the shop, pledges and style screen: shown prices, purchases that count
 * only after SoomlaStore marks them paid, pledge unlocks read from the server, and style and
 * character choices that are saved and applied to the runner. A short wait after each payment lets
 * the menu pick up the change.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ShopAndStyleTest : GameTest
{
    [Fact]
    public void ShopShowsPricesBuysOnlyWhenPaidAndHandsOutEveryPackOfTheAllPack()
    {
        Do("press TicketShopButton ShopViewHandler.showTicketShopView");
        Assert.Contains("TicketShop/Tickets20: €0.00", Screen());
        Do("press Tickets20 BuyTicketHandler.buy20ticket", "wait 1");
        // The purchase isn't paid yet, so the count is still the starting 20. It reaches 40 only
        // after MarkPurchasePaid.
        Assert.Equal(20, ShopHandler.getNumOfOnlineGameTickets());
        Assert.True(SoomlaStore.MarkPurchasePaid("_20_online_game_tickets"));
        Do("wait 0.1");
        Assert.Contains("MainMenu/Tickets: 40", Screen());

        Do("press LevelPackShopButton ShopViewHandler.showLevelpackShopView");
        string packs = Screen();
        Assert.Contains("LevelPackItem0/name: All Level packs\nLevelPackItem0/price: €0.00", packs);
        Assert.DoesNotContain("bought", packs);
        Do("press LevelPackItem0 Button.onClick", "wait 1.1");
        // The all-pack gives nothing while it is unpaid.
        Assert.Equal(0, ShopHandler.getNum("level_pack_city"));
        SoomlaStore.MarkPurchasePaid("_level_pack_all");
        Do("wait 2.1");
        // Once it is paid, four pack rows show bought and the desert pack is held as well.
        Assert.Equal(4, Screen().Split('\n').Count(l => l.EndsWith("boughtImage: bought")));
        Assert.Equal(1, ShopHandler.getNum("level_pack_desert"));

        Do("press CharShopButton ShopViewHandler.showCharShopView", "press CharPackCop BuyCharHandler.buyCopPack", "wait 1.1");
        // The cop pack is only ordered and never marked paid, so no character shows as owned.
        Assert.DoesNotContain("owned", Screen());
    }

    [Fact]
    public void PledgeFromTheServerUnlocksWhatTheCodeSays()
    {
        server.SetPledge(SystemInfo.deviceUniqueIdentifier, 100);
        Play.LoadMenu();
        Do("wait 0.1");
        // A pledge of 100 gives the rich item and the ninja pack, but not the WizardPledge
        // achievement.
        Assert.Equal(1, ShopHandler.getNum("rich"));
        Assert.True(new CharacterPackNinja().isAchieved());
        Assert.False(new WizardPledge().isAchieved());
    }

    [Fact]
    public void StyleTogglesUnlockByStarsSaveTheChoiceAndApplyItToTheRunner()
    {
        Do("press StyleButton Style.show");
        // The red colour starts locked, so the press is refused.
        Assert.Equal("ccRedToggle is not interactable", Do("press ccRedToggle Style.redCharacterColorHit"));
        Do("press lockButton Style.unlockRichTouched");
        Assert.Contains("Messages/MessageText: buy the RICH item", Screen());
        Assert.Contains("SpecialShop/SpecialRich: €0.00", Screen());

        // One-second best times on the first ten levels earn the stars that open the red colour.
        BestTimes(1, LevelManager.getInstance().getAllLevelInformations().Take(10).Select(l => l.getSceneName()).ToArray());
        Assert.Contains("unlocked Red Color", ClosePopups());
        Do("press StyleButton Style.show", "press ccRedToggle Style.redCharacterColorHit", "press t2Toggle Style.trail2Hit");
        Assert.Equal(StyleSingleton.CharacterColor.RED, StyleSingleton.getInstance().getCharacterColor());
        StyleManager runner = Find<StyleManager>();
        // The choice reaches the runner: its material takes the red colour and the Trail2 child is
        // switched on.
        Assert.Equal(StyleSingleton.getInstance().getCharacterColorForCharacterColor(StyleSingleton.CharacterColor.RED), runner.characterRenderer.material.color);
        Assert.True(runner.transform.Find("Trail2").gameObject.activeSelf);

        Play.LoadMenu();
        // After the reload no style unlock pop-up appears again, and the red choice is still
        // selected.
        Assert.DoesNotContain(ClosePopups(), m => m.EndsWith("Color") || m.EndsWith("Trail") || m.EndsWith("Particel"));
        Do("press StyleButton Style.show");
        Assert.True(GameObject.Find("ccRedToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
        // The stars earned so far don't open the rich particle.
        Assert.Equal("pRichToggle is not interactable", Do("press pRichToggle Style.richParticelHit"));
    }

    [Fact]
    public void CharactersOpenByTheirAchievementAndPickingOneSetsTheRunnersModel()
    {
        Do("press StyleButton Style.show", "wait 1.1");
        string list = Screen();
        Assert.Contains("Char0/Current: current", list);
        // The cop character starts locked. Tapping it names the pack to buy and opens the
        // character shop.
        Assert.Contains("Char1/Name: Cop\nChar1/Locked: locked", list);
        Do("press Char1 StyleMenuCharacterModelHandler.tapped");
        Assert.Contains("Messages/MessageText: Buy the cop character pack", Screen());
        Assert.True(Find<ShopViewHandler>().charView.activeSelf);
        Do("press Char18 StyleMenuCharacterModelHandler.tapped");
        // Char18 is bound to daily challenge rank 5 instead of a pack.
        Assert.Contains("Messages/MessageText: Get rank 5 at the end of this daily challenge.", Screen());

        Do("press CharPackCop BuyCharHandler.buyCopPack");
        SoomlaStore.MarkPurchasePaid("_character_pack_cop");
        Do("wait 1.1");
        Assert.Contains("unlocked Cop", ClosePopups());
        Do("press Char1 StyleMenuCharacterModelHandler.tapped");
        Assert.Equal(1, StyleSingleton.getInstance().getCharacterModelId());
        Assert.Contains("Char1/Current: current", Screen());
        StyleManager runner = Find<StyleManager>();
        // Picking Char1 swaps the runner's mesh for the one in character prefab 1.
        Assert.Same(runner.characterModelPrefab[1].GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh, runner.characterRenderer.sharedMesh);
    }
}
