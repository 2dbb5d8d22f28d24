// Tests of the garage jobs: bikes (choose, swipe, buy, equip, upgrade, the upgrade ad) and riders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts a fresh game on new prefs, so gold starts at 0 and Bike6 and Role6 are the
/// owned, equipped items.
/// </summary>
public class GarageTests
{
    [Fact]
    public void GarageBikesChooseBuyEquipUpgradeAndGoBack()
    {
        // One add-gold click gives 2000 gold, enough for Bike1 at 1000 plus one 150 upgrade.
        EnterGarage(2000);
        Assert.Equal(new[] { "Bike6", "Bike5", "Bike3", "Bike4", "Bike1", "Bike2" }, Items("BikeView"));
        Assert.Equal("Rookie", Play.Text("BikeNameText"));
        Assert.True(Play.Shown("BikeView/UseItemBtn/EquippedText"));

        Tap("BikeView/ChoosePanel/Bike1");
        Assert.Equal("Thunder", Play.Text("BikeNameText"));
        Assert.True(Play.Shown("BikeView/UseItemBtn/BuyText"));
        Assert.Equal("1000", Play.Text("ChoosePanel/Bike1/BtnTrans/Price/PriceText"));
        Assert.False(Play.Shown("SpeedUpgradeBtn"));
        Assert.Equal(0.53f, Bar("Speed"), 3);
        // Bike1 is item 4 of the panel, so the pages sit four 1280-wide pages to the left: -4 ×
        // 1280 = -5120.
        Assert.Equal(-4 * 1280f, PageX("BikeView"), 1);

        GameWorld.Click("BikeView/UseItemBtn");
        Assert.Equal("1000", Play.Text("CostText"));
        GameWorld.Click("OkBtn");
        // 2000 - 1000 = 1000.
        Assert.Equal(1000, GameWorld.Save.goldAmount);
        Assert.Equal("1000", Play.Text("Garage/GoldInfo/GoldText"));
        Assert.Equal("Bike1", GameWorld.Save.curUsingBikeId);
        Assert.True(Play.Shown("BikeView/UseItemBtn/EquippedText"));
        Assert.False(Play.Shown("ChoosePanel/Bike1/BtnTrans/Price"));

        GameWorld.Click("SpeedUpgradeBtn");
        Assert.Equal("150", Play.Text("CostText"));
        GameWorld.Click("OkBtn");
        // 1000 - 150 = 850, and the speed bar gains one 0.05 step, from 0.53 to 0.58.
        Assert.Equal(850, GameWorld.Save.goldAmount);
        Assert.Equal(0.58f, Bar("Speed"), 3);

        Tap("BikeView/ChoosePanel/Bike6");
        Assert.True(Play.Shown("BikeView/UseItemBtn/UseText"));
        GameWorld.Click("BikeView/UseItemBtn");
        Assert.True(Play.Shown("BikeView/UseItemBtn/EquippedText"));
        Assert.Equal("Bike6", GameWorld.Save.curUsingBikeId);
        // Equipping Bike6, already owned, takes the in-use mark off Bike1.
        Assert.False(GameWorld.Save.getBikeData("Bike1").isInUse);

        GameWorld.Click("BackBtn");
        Assert.Equal("MainScene", EngineHost.ActiveSceneName);
    }

    [Fact]
    public void SwipeTurnsOnePageAndSelectsThatBike()
    {
        EnterGarage(0);
        // A 200-pixel swipe left turns one page, from Bike6 at index 0 to Bike5 (Raptor) at index
        // 1, so x is -1280.
        Swipe(-200);
        Assert.Equal("Raptor", Play.Text("BikeNameText"));
        Assert.True(Play.Shown("ChoosePanel/Bike5/BtnTrans/Light"));
        Assert.False(Play.Shown("ChoosePanel/Bike6/BtnTrans/Light"));
        Assert.Equal(-1280f, PageX("BikeView"), 1);
        Assert.Equal(0.85f, Bar("Speed"), 3);
        Assert.Equal(1f, GameWorld.Get<Image>("SpeedInfo/PreviewBar").fillAmount, 3);

        // A 30-pixel swipe is too short to turn the page.
        Swipe(-30);
        Assert.Equal("Raptor", Play.Text("BikeNameText"));
        Swipe(-200);
        Assert.Equal("Viper", Play.Text("BikeNameText"));
        Swipe(200);
        Swipe(200);
        Assert.Equal("Rookie", Play.Text("BikeNameText"));
        // From Viper at index 2 two right swipes reach Rookie at index 0; a third stays on the
        // first page at x = 0.
        Swipe(200);
        Assert.Equal("Rookie", Play.Text("BikeNameText"));
        Assert.Equal(0f, PageX("BikeView"), 1);
    }

    [Fact]
    public void BuyingNeedsGoldAtLeastThePriceElseGetGoldView()
    {
        EnterGarage(0);
        // With no gold even an upgrade opens the get-gold view instead of the confirm dialog.
        GameWorld.Click("SpeedUpgradeBtn");
        Assert.True(Play.Shown("Garage/GetGoldView"));
        Assert.False(Play.Shown("ConfirmView"));
        GameWorld.Click("Garage/GetGoldView/CloseBtn");

        Tap("BikeView/ChoosePanel/Bike5");
        GameWorld.Click("BikeView/UseItemBtn");
        Assert.True(Play.Shown("Garage/GetGoldView"));
        Assert.False(Play.Shown("ConfirmView"));
        Assert.False(GameWorld.Save.getBikeData("Bike5").isBought);
        GameWorld.Click("Garage/GetGoldView/CloseBtn");

        GameWorld.Data.addGold(2000);
        Assert.Equal("2000", Play.Text("Garage/GoldInfo/GoldText"));
        Tap("BikeView/ChoosePanel/Bike2");
        GameWorld.Click("BikeView/UseItemBtn");
        // Bike2 costs exactly the 2000 held and is bought, leaving 0: gold equal to the price is
        // enough.
        GameWorld.Click("OkBtn");
        Assert.Equal(0, GameWorld.Save.goldAmount);
        Assert.Equal("Bike2", GameWorld.Save.curUsingBikeId);
        Assert.False(Play.Shown("Garage/GetGoldView"));
    }

    [Fact]
    public void UpgradeStepsLinearlyToTheCapThenHides()
    {
        EnterGarage(2000);
        GameWorld.Click("SpeedUpgradeBtn");
        // Cancel leaves gold and the bar alone; the preview bar shows 0.70, the speed the five
        // steps reach: 0.45 + 5 × 0.05.
        GameWorld.Click("CancelBtn");
        Assert.Equal(2000, GameWorld.Save.goldAmount);
        Assert.Equal(0.45f, Bar("Speed"), 3);
        Assert.Equal(0.70f, GameWorld.Get<Image>("SpeedInfo/PreviewBar").fillAmount, 3);

        for (int i = 1; i <= 5; i++)
        {
            Assert.True(GameWorld.Click("SpeedUpgradeBtn"));
            GameWorld.Click("OkBtn");
            // Step i gives (45 + 5i) / 100, e.g. 0.50 after the first and 0.70 after the fifth.
            Assert.Equal((45 + 5 * i) / 100f, Bar("Speed"), 3);
        }
        Assert.False(Play.Shown("SpeedUpgradeBtn"));
        Assert.True(Play.Shown("AccUpgradeBtn"));
        // The five upgrades cost 500 in all: 2000 - 1500.
        Assert.Equal(1500, GameWorld.Save.goldAmount);
        Assert.Equal(5, GameWorld.Save.getBikeData("Bike6").upgradeInfoDict["speed"]);
        // Acceleration is untouched by speed upgrades.
        Assert.Equal(0.45f, Bar("Acc"), 3);
    }

    [Fact]
    public void EnteringGarageShowsUpgradeAdEveryThirdTime()
    {
        GameWorld.Launch();
        // Select is lazy: the six garage visits run only when ToArray below enumerates it, one
        // after another in order.
        var shown = Enumerable.Range(0, 6).Select(i =>
        {
            string log = Play.Logged(() => GameWorld.Click("GarageBtn"));
            GameWorld.Click("BackBtn");
            return log.Contains("ad: show interstitial");
        });
        // The ad shows on the third and sixth entries, and the ad's type index is 0 after all six.
        Assert.Equal(new[] { false, false, true, false, false, true }, shown.ToArray());
        Assert.Equal(0, GameWorld.Save.advDataDict["AdForUpgrade"].curAdvTypeIndex);
    }

    [Fact]
    public void GarageRidersSwitchChooseBuyEquipWithText()
    {
        EnterGarage(2000);
        GameWorld.Click("RoleTab");
        Assert.True(Play.Shown("RoleView"));
        Assert.False(Play.Shown("BikeView"));
        Assert.Equal(new[] { "Role6", "Role1", "Role2", "Role3", "Role4", "Role5" }, Items("RoleView"));
        Assert.Equal("Finn", Play.Text("RoleNameText"));
        Assert.Equal("Finn rides since 2018.", Play.Text("RoleIntroText"));
        Assert.True(Play.Shown("RoleView/UseItemBtn/EquippedText"));

        Tap("RoleView/ChoosePanel/Role2");
        Assert.Equal("Bella", Play.Text("RoleNameText"));
        Assert.Equal("Bella rides since 2006.", Play.Text("RoleIntroText"));
        Assert.True(Play.Shown("RoleView/UseItemBtn/BuyText"));
        GameWorld.Click("RoleView/UseItemBtn");
        // Role2 costs 1600, so 2000 leaves 400, too little for Role3 below.
        Assert.Equal("1600", Play.Text("CostText"));
        GameWorld.Click("OkBtn");
        Assert.Equal(400, GameWorld.Save.goldAmount);
        Assert.Equal("Role2", GameWorld.Save.curUsingRoleId);
        Assert.False(GameWorld.Save.getRoleData("Role6").isInUse);
        Assert.True(Play.Shown("RoleView/UseItemBtn/EquippedText"));

        Tap("RoleView/ChoosePanel/Role6");
        GameWorld.Click("RoleView/UseItemBtn");
        Assert.Equal("Role6", GameWorld.Save.curUsingRoleId);
        Tap("RoleView/ChoosePanel/Role3");
        GameWorld.Click("RoleView/UseItemBtn");
        Assert.True(Play.Shown("Garage/GetGoldView"));
        Assert.False(GameWorld.Save.getRoleData("Role3").isBought);

        GameWorld.Click("Garage/GetGoldView/CloseBtn");
        GameWorld.Click("BikeTab");
        Assert.True(Play.Shown("BikeView"));
        Assert.False(Play.Shown("RoleView"));
        // Rider purchases and tab switches leave the equipped bike as Bike6.
        Assert.Equal("Bike6", GameWorld.Save.curUsingBikeId);
    }

    private static void EnterGarage(int gold)
    {
        GameWorld.Launch();
        // Integer division gives one add-gold click per full 2000, so 2000 gives one and 0 none;
        // each click adds 2000, as the tests' gold checks show.
        for (int i = 0; i < gold / 2000; i++)
        {
            GameWorld.Get<MainMenu>("MainMenu").onAddGoldBtnClicked();
        }
        GameWorld.Click("GarageBtn");
        Assert.Equal("GarageScene", EngineHost.ActiveSceneName);
    }

    private static string[] Items(string view)
    {
        // Transform enumerates its children in order, so this lists the panel's items from first
        // to last.
        return GameWorld.Find(view + "/ChoosePanel").transform.Cast<Transform>().Select(t => t.name).ToArray();
    }

    // A tap on a panel item as the scene's EventTrigger passes it on.
    private static void Tap(string item)
    {
        var obj = GameWorld.Find(item);
        // Down and up at one point with no drag between, so no end-drag event is sent.
        EngineHost.PointerDown(obj, new Vector2(100, 100));
        EngineHost.PointerUp(obj, new Vector2(100, 100));
        // Half a second of frames runs before the test reads the result.
        GameWorld.Wait(0.5f);
    }

    private static void Swipe(float dx)
    {
        var view = GameWorld.Find("BikeView/PageView");
        // Press at the screen centre, drag halfway, release at the full offset; the drag makes the
        // release also send OnEndDrag, and both moves have delta dx / 2, e.g. -100 for -200.
        EngineHost.PointerDown(view, new Vector2(640, 360));
        EngineHost.Drag(view, new Vector2(640 + dx / 2, 360));
        EngineHost.PointerUp(view, new Vector2(640 + dx, 360));
        GameWorld.Wait(0.5f);
    }

    private static float Bar(string prop)
    {
        return GameWorld.Get<Image>(prop + "Info/Bar").fillAmount;
    }

    private static float PageX(string view)
    {
        // In these stubs anchoredPosition is the local position, so this is the pages' x offset.
        return ((RectTransform)GameWorld.Find(view + "/PageView/Pages").transform).anchoredPosition.x;
    }
}
