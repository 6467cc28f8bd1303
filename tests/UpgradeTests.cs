/*
 * Drives the upgrade panel, battle restart, daily ad reward, pop message and store through the
 * scene's buttons, then checks levels, coins and labels in the database. Each test seeds
 * PlayerPrefs or the database before Start, since Start loads the scene and runs its first frame,
 * which reads those values. Button presses go through Commands.Run, and frames through Engine.Step
 * or Commands.Wait.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : Play
{
    /// <summary>
    /// Reads the first Text under the button, which holds its price or the top-level label.
    /// </summary>
    static string Label(string button)
    {
        return Find(button).GetComponentInChildren<Text>().text;
    }

    static bool Pressable(string button)
    {
        return Find(button).GetComponent<Button>().interactable;
    }

    /// <summary>
    /// Level 5 is the top level, so that button shows the top-level label and cannot be pressed.
    /// </summary>
    [Fact]
    public void TheUpgradePanelShowsPricesAtTheStoredLevels()
    {
        db.DamageLevel = 2;
        db.HpLevel = 5;
        Start();
        Assert.Equal("400", Label("DamageBtn"));
        Assert.True(Pressable("DamageBtn"));
        Assert.Equal("已满级", Label("HpBtn"));
        Assert.False(Pressable("HpBtn"));
    }

    /// <summary>
    /// Prices traced from the coins: level 3 to 4 costs 2500 - 1700 = 800 and level 4 to 5 costs
    /// 1700 - 100 = 1600, each double the one before, as with 400 at level 2.
    /// </summary>
    [Fact]
    public void BuyingRaisesTheLevelForItsPriceUpToTheTopLevel()
    {
        db.SpeedLevel = 3;
        PlayerPrefs.SetInt("Money", 2500);
        Start();
        Commands.Run("click SpeedBtn");
        Assert.Equal(4, db.SpeedLevel);
        Assert.Equal(1700, db.Money);
        Assert.Equal("1600", Label("SpeedBtn"));
        Commands.Run("click SpeedBtn");
        Assert.Equal(5, db.SpeedLevel);
        Assert.Equal(100, db.Money);
        Assert.Equal("已满级", Label("SpeedBtn"));
        Assert.False(Pressable("SpeedBtn"));
        // At the top level and with only 100 coins, neither click changes a level or the balance.
        // The test expects the insufficient-coins message twice in the captured console.
        Commands.Run("click SpeedBtn");
        Commands.Run("click MatrixBtn");
        Assert.Equal(5, db.SpeedLevel);
        Assert.Equal(0, db.MatrixLevel);
        Assert.Equal(100, db.Money);
        Assert.Equal(2, Regex.Matches(log.ToString(), "金币不足").Count);
    }

    [Fact]
    public void TheBattleButtonStartsANewBattle()
    {
        Start();
        GameObject oldShip = Find("MatrixShip");
        db.Hp = 0;
        BattleMgr.instance.GameOver();
        Commands.Run("click BattleBtn");
        Engine.Step(Commands.Frame);
        Assert.Equal(1f, Time.timeScale);
        // Unity's == reports a destroyed object as null, so this shows the old ship was removed.
        Assert.True(oldShip == null);
        Assert.NotNull(Find("MatrixShip"));
        Assert.Equal(3, db.Hp);
    }

    [Fact]
    public void TheAdDoublesTheCoinsOnceADay()
    {
        PlayerPrefs.SetInt("Money", 150);
        // A day number in the past leaves today's reward unclaimed, so the button starts
        // pressable.
        db.Day = 366;
        Start();
        Commands.Run("click BattleBtn");
        Engine.Step(Commands.Frame);
        Assert.True(Pressable("ADSBtn"));
        Find("TechnologyPanel").GetComponent<UnityADS>().OnUnityAdsReady("video");
        Assert.True(Pressable("ADSBtn"));
        Commands.Run("click ADSBtn");
        Assert.Equal(300, db.Money);
        // Claiming stores today's day count, which keeps the button off even after a new battle.
        Assert.Equal((DateTime.Today - DateTime.MinValue).Days, db.Day);
        Assert.False(Pressable("ADSBtn"));
        Commands.Run("click BattleBtn");
        Engine.Step(Commands.Frame);
        Assert.False(Pressable("ADSBtn"));
        Commands.Run("click ADSBtn");
        Assert.Equal(300, db.Money);
    }

    [Fact]
    public void ProgressIsKeptInTheFileBetweenRuns()
    {
        PlayerPrefs.SetInt("Money", 1000);
        Start();
        Commands.Run("click RangeBtn");
        Commands.Run("click ADSBtn");
        Store.instance.StoreLevel = 2;
        string firstRun = PlayerPrefs.path;
        PlayerPrefs.path = firstRun + ".next";
        // Moving the file to a new path makes the second Start read only what the first run saved.
        File.Move(firstRun, PlayerPrefs.path);
        Start();
        Assert.Equal(1, db.RangeLevel);
        // RangeBtn at level 0 costs 100, then the ad doubles the rest: (1000 - 100) * 2 = 1800.
        Assert.Equal(1800, db.Money);
        Assert.Equal((DateTime.Today - DateTime.MinValue).Days, db.Day);
        // Store level 2 gives 4 slots here, and level 3 gives 5 below.
        Assert.Equal(4, Store.instance.StoreVolume);
    }

    [Fact]
    public void TheTestScriptResetsEveryLevelAndGrantsTenMillionCoins()
    {
        db.HpLevel = 3;
        db.LuckyLevel = 2;
        db.NoLevel = 1;
        Start(withTest: true);
        Assert.Equal(0, db.HpLevel + db.DamageLevel + db.LuckyLevel + db.MatrixLevel + db.MoneyLevel + db.NoLevel + db.RangeLevel + db.RateLevel + db.SpeedLevel);
        Assert.Equal(10000000, db.Money);
        Assert.Equal(3, db.Hp);
    }

    [Fact]
    public void APopMessageFadesOutOverThreeSeconds()
    {
        Start();
        TopCanvas.instance.ShowPop("hello");
        Text pop = Find("PopText").GetComponent<Text>();
        Assert.Equal("hello", pop.text);
        Commands.Wait(1.5f);
        // The fade is near linear: halfway through the three seconds, alpha is about 0.5.
        Assert.InRange(pop.color.a, 0.45f, 0.55f);
        Commands.Wait(1.6f);
        Assert.Equal(0, pop.color.a);
        TopCanvas.instance.ShowPop("again");
        Assert.Equal(1, pop.color.a);
    }

    [Fact]
    public void TheStoreKeepsItsLevelAndRestocksFromThePool()
    {
        Start();
        Store.instance.StoreLevel = 3;
        Start();
        Assert.Equal(5, Store.instance.StoreVolume);
        Commands.Run("click RefreshBtn");
        Assert.Equal(5, Find("Store").GetComponentsInChildren<Gun>().Length);
        Commands.Run("click RefreshBtn");
        Assert.Equal(5, Find("Store").GetComponentsInChildren<Gun>().Length);
        // FindObjectsOfType counts only active objects, so refreshed guns must go back inactive to
        // the pool. The test expects exactly one gun outside the store.
        Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<Gun>().Length - 1);
    }
}
