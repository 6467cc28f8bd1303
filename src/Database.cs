/*
 * Keeps the player's upgrade levels, coins and last ad day in PlayerPrefs, each property reading
 * or writing its key on every access, with 0 for a key never stored; the running battle's HP lives
 * only in memory. The one shared instance is a plain object, not a scene object, so it outlives
 * scene loads. The Money and Hp setters also update TopCanvas.instance, so the top canvas must
 * exist before either is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 数据, the upgrade levels, coins and the ad's day kept in PlayerPrefs, and the running battle's HP
/// </summary>
public class Database
{
    public static Database instance = new Database();

    /// <summary>
    /// Entry N is the price of the upgrade from level N; the last entry, 0, marks the top level.
    /// </summary>
    public Dictionary<string, List<int>> moneyDic = new Dictionary<string, List<int>>
    {
        { "hp", new List<int> { 100, 300, 900, 2700, 8100, 0 } },
        { "matrix", new List<int> { 500, 1500, 4500, 13500, 40500, 0 } },
        { "damage", new List<int> { 100, 200, 400, 800, 1600, 3200, 6400, 12800, 25600, 0 } },
        { "rate", new List<int> { 200, 400, 800, 1600, 3200, 6400, 0 } },
        { "speed", new List<int> { 100, 200, 400, 800, 1600, 0 } },
        { "money", new List<int> { 150, 300, 600, 1200, 2400, 4800, 0 } },
        { "range", new List<int> { 100, 200, 400, 800, 1600, 0 } },
        { "lucky", new List<int> { 200, 400, 800, 1600, 3200, 6400, 12800, 25600, 0 } },
        { "no", new List<int> { 100, 200, 400, 800, 1600, 0 } },
    };

    /// <summary>
    /// With HpLevel 2 the next hp upgrade costs moneyDic["hp"][2], 900; at HpLevel 5 the entry is
    /// 0, the top.
    /// </summary>
    public int HpLevel
    {
        get { return PlayerPrefs.GetInt("HpLevel"); }
        set { PlayerPrefs.SetInt("HpLevel", value); }
    }
    public int DamageLevel
    {
        get { return PlayerPrefs.GetInt("DamageLevel"); }
        set { PlayerPrefs.SetInt("DamageLevel", value); }
    }
    public int LuckyLevel
    {
        get { return PlayerPrefs.GetInt("LuckyLevel"); }
        set { PlayerPrefs.SetInt("LuckyLevel", value); }
    }
    public int MatrixLevel
    {
        get { return PlayerPrefs.GetInt("MatrixLevel"); }
        set { PlayerPrefs.SetInt("MatrixLevel", value); }
    }
    public int MoneyLevel
    {
        get { return PlayerPrefs.GetInt("MoneyLevel"); }
        set { PlayerPrefs.SetInt("MoneyLevel", value); }
    }
    public int NoLevel
    {
        get { return PlayerPrefs.GetInt("NoLevel"); }
        set { PlayerPrefs.SetInt("NoLevel", value); }
    }
    public int RangeLevel
    {
        get { return PlayerPrefs.GetInt("RangeLevel"); }
        set { PlayerPrefs.SetInt("RangeLevel", value); }
    }
    public int RateLevel
    {
        get { return PlayerPrefs.GetInt("RateLevel"); }
        set { PlayerPrefs.SetInt("RateLevel", value); }
    }
    public int SpeedLevel
    {
        get { return PlayerPrefs.GetInt("SpeedLevel"); }
        set { PlayerPrefs.SetInt("SpeedLevel", value); }
    }
    /// <summary>
    /// 上次看广告的日子 (days since 1 January of year 1)
    /// </summary>
    public int Day
    {
        // Reads as 0 until a day is first stored.
        get { return PlayerPrefs.GetInt("Day"); }
        set { PlayerPrefs.SetInt("Day", value); }
    }

    public int Money
    {
        // Coins and every level come from the same PlayerPrefs store, so a new PLAYERPREFS_PATH
        // starts them all at 0.
        get { return PlayerPrefs.GetInt("Money"); }
        set
        {
            PlayerPrefs.SetInt("Money", value);
            TopCanvas.instance.moneyText.text = value.ToString();
        }
    }

    /// <summary>
    /// Not saved: BattleMgr.Start sets it to 3 + HpLevel for each battle, so HpLevel 2 gives 5.
    /// </summary>
    private int hp;
    public int Hp
    {
        get
        {
            return hp;
        }
        set
        {
            hp = value;
            // Called on every set, even when the value does not change.
            TopCanvas.instance.HpChange(hp);
        }
    }
}
