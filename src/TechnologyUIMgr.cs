/*
 * Drives the upgrade panel: Start builds a staggered slide-in tween for the panel's blocks, labels
 * each upgrade button with its next price from Database.moneyDic, and routes clicks either to Buy
 * or, for BattleBtn, to loading the Battle scene. Prices are read as moneyDic[key][currentLevel],
 * and a price of 0 marks the top level, which shows the max-level label and disables the button.
 * Buy repeats that lookup, spends the coins, raises the level on Database and relabels the same
 * button, so Start and Buy must keep the same key, level property and zero-means-max rule for each
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class TechnologyUIMgr : MonoBehaviour {
    
    /// <summary>
    /// Every Button under TechnologyPanel, collected once in Start; each one's name decides which
    /// upgrade key it uses.
    /// </summary>
    Button[] btns;

    /// <summary>
    /// Database.instance must already be set when this Start runs, since every label is read from
    /// it.
    /// </summary>
    Database db;
    MyEventTrigger BattleEvent;
    /// <summary>
    /// Public, but Start overwrites it with the panel's Blocks child, so an Inspector value is not
    /// kept.
    /// </summary>
    public Transform blocks;

    /// <summary>
    /// Static so other scripts can reach it; this class builds and pauses it but never plays it.
    /// </summary>
    public static Sequence seq;

    void Start () {
        db = Database.instance;
        // GameObject.Find only sees active objects, so TechnologyPanel must be active when Start
        // runs.
        Transform technologyPanel = GameObject.Find ("TechnologyPanel").transform;
        blocks = technologyPanel.Find ("Blocks");
        seq = DOTween.Sequence ();
        for (int i = 0; i < blocks.childCount; i++) {
            // Child i starts at 0.1*i seconds and slides to local x 0 over 0.2 seconds; e.g. with
            // 4 blocks the last starts at 0.3 and the run ends at 0.5. SetUpdate(true) runs it on
            // unscaled time, so it still plays while Time.timeScale is 0.
            seq.Insert (0.1f * i, blocks.GetChild (i).DOLocalMoveX (0, 0.2f).SetUpdate (true));
        }
        //默认初始状态
        seq.Pause ().SetUpdate (true).SetAutoKill (false);

        // The default GetComponentsInChildren skips inactive objects, so only buttons active at
        // Start get labels and handlers.
        btns = technologyPanel.GetComponentsInChildren<Button> ();

        for (int i = 0; i < btns.Length; i++) {
            // Buy goes on every collected button, including BattleBtn and ADSBtn; BattleBtn's
            // trigger is given ClickBattle after the loop.
            MyEventTrigger.Get (btns[i].transform).BtnClick = Buy;
            // Each branch shows the price of the next level; e.g. with a list of [100, 200, 0] and
            // a level of 1 the label reads 200, and at level 2 the 0 entry switches it to the
            // max-level label and disables the button.
            if (btns[i].name == "HpBtn") {
                // The List indexer throws if the level is not below the list's Count, so stored
                // levels must stay inside each price list.
                btns[i].GetComponentInChildren<Text> ().text = db.moneyDic["hp"][db.HpLevel].ToString ();
                if (db.moneyDic["hp"][db.HpLevel] == 0) {
                    btns[i].GetComponentInChildren<Text> ().text = "已满级";
                    btns[i].interactable = false;
                }
            } else if (btns[i].name == "MatrixBtn") {
                btns[i].GetComponentInChildren<Text> ().text = db.moneyDic["matrix"][db.MatrixLevel].ToString ();
                if (db.moneyDic["matrix"][db.MatrixLevel] == 0) {
                    btns[i].GetComponentInChildren<Text> ().text = "已满级";
                    btns[i].interactable = false;
                }
            } else if (btns[i].name == "DamageBtn") {
                btns[i].GetComponentInChildren<Text> ().text = db.moneyDic["damage"][db.DamageLevel].ToString ();
                if (db.moneyDic["damage"][db.DamageLevel] == 0) {
                    btns[i].GetComponentInChildren<Text> ().text = "已满级";
                    btns[i].interactable = false;
                }
            } else if (btns[i].name == "RateBtn") {
                btns[i].GetComponentInChildren<Text> ().text = db.moneyDic["rate"][db.RateLevel].ToString ();
                if (db.moneyDic["rate"][db.RateLevel] == 0) {
                    btns[i].GetComponentInChildren<Text> ().text = "已满级";
                    btns[i].interactable = false;
                }
            } else if (btns[i].name == "SpeedBtn") {
                btns[i].GetComponentInChildren<Text> ().text = db.moneyDic["speed"][db.SpeedLevel].ToString ();
                if (db.moneyDic["speed"][db.SpeedLevel] == 0) {
                    btns[i].GetComponentInChildren<Text> ().text = "已满级";
                    btns[i].interactable = false;
                }
            } else if (btns[i].name == "MoneyBtn") {
                btns[i].GetComponentInChildren<Text> ().text = db.moneyDic["money"][db.MoneyLevel].ToString ();
                if (db.moneyDic["money"][db.MoneyLevel] == 0) {
                    btns[i].GetComponentInChildren<Text> ().text = "已满级";
                    btns[i].interactable = false;
                }
            } else if (btns[i].name == "RangeBtn") {
                btns[i].GetComponentInChildren<Text> ().text = db.moneyDic["range"][db.RangeLevel].ToString ();
                if (db.moneyDic["range"][db.RangeLevel] == 0) {
                    btns[i].GetComponentInChildren<Text> ().text = "已满级";
                    btns[i].interactable = false;
                }
            } else if (btns[i].name == "LuckyBtn") {
                btns[i].GetComponentInChildren<Text> ().text = db.moneyDic["lucky"][db.LuckyLevel].ToString ();
                if (db.moneyDic["lucky"][db.LuckyLevel] == 0) {
                    btns[i].GetComponentInChildren<Text> ().text = "已满级";
                    btns[i].interactable = false;
                }
            } else if (btns[i].name == "NoBtn") {
                btns[i].GetComponentInChildren<Text> ().text = db.moneyDic["no"][db.NoLevel].ToString ();
                if (db.moneyDic["no"][db.NoLevel] == 0) {
                    btns[i].GetComponentInChildren<Text> ().text = "已满级";
                    btns[i].interactable = false;
                }
            }
        }
        // Runs after the loop, so ClickBattle is the last handler assigned for BattleBtn.
        BattleEvent = MyEventTrigger.Get (technologyPanel.Find ("BattleBtn"));
        BattleEvent.BtnClick = ClickBattle;
    }

    /// <summary>
    /// The clicked object is not used; LoadScene by name needs the Battle scene to be in the build
    /// settings.
    /// </summary>
    void ClickBattle (GameObject obj) {
        SceneManager.LoadScene ("Battle");
    }

    /// <summary>
    /// Picks the upgrade by the clicked button's name, then for that key checks money and level,
    /// raises the level, subtracts the price and relabels the same button.
    /// </summary>
    void Buy (GameObject obj) {
        switch (obj.name) {
            case "HpBtn":
                // The price is read before the level rises, so the amount deducted is the one the
                // label showed.
                int mHp = db.moneyDic["hp"][db.HpLevel];
                // The second test stops at the last index, so the level cannot run past the list
                // even if its last price is not 0. Example: list [100, 200, 0], level 0, money
                // 150: price 100, level becomes 1, money 50, label 200; with money 250 the next
                // buy takes 200, reaches level 2 and shows the max-level label.
                if (db.Money >= mHp && db.HpLevel < db.moneyDic["hp"].Count - 1) {
                    db.HpLevel++;
                    db.Money -= mHp;
                    // Shows the price at the new level; a 0 there means no further upgrade exists.
                    obj.GetComponentInChildren<Text> ().text = db.moneyDic["hp"][db.HpLevel].ToString ();
                    if (db.moneyDic["hp"][db.HpLevel] == 0) {
                        obj.GetComponentInChildren<Text> ().text = "已满级";
                        obj.GetComponent<Button> ().interactable = false;
                    }
                } else {
                    // Reached both when money is short and when the level is already at the last
                    // index.
                    Debug.Log ("金币不足");
                }
                break;
            // The remaining cases repeat the HpBtn steps with their own moneyDic key and level
            // property; the key strings must match the ones Start uses.
            case "MatrixBtn":
                int mMatrix = db.moneyDic["matrix"][db.MatrixLevel];
                if (db.Money >= mMatrix && db.MatrixLevel < db.moneyDic["matrix"].Count - 1) {
                    db.MatrixLevel++;
                    db.Money -= mMatrix;
                    obj.GetComponentInChildren<Text> ().text = db.moneyDic["matrix"][db.MatrixLevel].ToString ();
                    if (db.moneyDic["matrix"][db.MatrixLevel] == 0) {
                        obj.GetComponentInChildren<Text> ().text = "已满级";
                        obj.GetComponent<Button> ().interactable = false;
                    }
                } else {
                    Debug.Log ("金币不足");
                }
                break;
            case "DamageBtn":
                int mDamage = db.moneyDic["damage"][db.DamageLevel];
                if (db.Money >= mDamage && db.DamageLevel < db.moneyDic["damage"].Count - 1) {
                    db.DamageLevel++;
                    db.Money -= mDamage;
                    obj.GetComponentInChildren<Text> ().text = db.moneyDic["damage"][db.DamageLevel].ToString ();
                    if (db.moneyDic["damage"][db.DamageLevel] == 0) {
                        obj.GetComponentInChildren<Text> ().text = "已满级";
                        obj.GetComponent<Button> ().interactable = false;
                    }
                } else {
                    Debug.Log ("金币不足");
                }
                break;
            case "RateBtn":
                int mRate = db.moneyDic["rate"][db.RateLevel];
                if (db.Money >= mRate && db.RateLevel < db.moneyDic["rate"].Count - 1) {
                    db.RateLevel++;
                    db.Money -= mRate;
                    obj.GetComponentInChildren<Text> ().text = db.moneyDic["rate"][db.RateLevel].ToString ();
                    if (db.moneyDic["rate"][db.RateLevel] == 0) {
                        obj.GetComponentInChildren<Text> ().text = "已满级";
                        obj.GetComponent<Button> ().interactable = false;
                    }
                } else {
                    Debug.Log ("金币不足");
                }
                break;
            case "SpeedBtn":
                int mSpeed = db.moneyDic["speed"][db.SpeedLevel];
                if (db.Money >= mSpeed && db.SpeedLevel < db.moneyDic["speed"].Count - 1) {
                    db.SpeedLevel++;
                    db.Money -= mSpeed;
                    obj.GetComponentInChildren<Text> ().text = db.moneyDic["speed"][db.SpeedLevel].ToString ();
                    if (db.moneyDic["speed"][db.SpeedLevel] == 0) {
                        obj.GetComponentInChildren<Text> ().text = "已满级";
                        obj.GetComponent<Button> ().interactable = false;
                    }
                } else {
                    Debug.Log ("金币不足");
                }
                break;
            case "MoneyBtn":
                int mMoney = db.moneyDic["money"][db.MoneyLevel];
                if (db.Money >= mMoney && db.MoneyLevel < db.moneyDic["money"].Count - 1) {
                    db.MoneyLevel++;
                    db.Money -= mMoney;
                    obj.GetComponentInChildren<Text> ().text = db.moneyDic["money"][db.MoneyLevel].ToString ();
                    if (db.moneyDic["money"][db.MoneyLevel] == 0) {
                        obj.GetComponentInChildren<Text> ().text = "已满级";
                        obj.GetComponent<Button> ().interactable = false;
                    }
                } else {
                    Debug.Log ("金币不足");
                }
                break;
            case "RangeBtn":
                int mRange = db.moneyDic["range"][db.RangeLevel];
                if (db.Money >= mRange && db.RangeLevel < db.moneyDic["range"].Count - 1) {
                    db.RangeLevel++;
                    db.Money -= mRange;
                    obj.GetComponentInChildren<Text> ().text = db.moneyDic["range"][db.RangeLevel].ToString ();
                    if (db.moneyDic["range"][db.RangeLevel] == 0) {
                        obj.GetComponentInChildren<Text> ().text = "已满级";
                        obj.GetComponent<Button> ().interactable = false;
                    }
                } else {
                    Debug.Log ("金币不足");
                }
                break;
            case "LuckyBtn":
                int mLucky = db.moneyDic["lucky"][db.LuckyLevel];
                if (db.Money >= mLucky && db.LuckyLevel < db.moneyDic["lucky"].Count - 1) {
                    db.LuckyLevel++;
                    db.Money -= mLucky;
                    obj.GetComponentInChildren<Text> ().text = db.moneyDic["lucky"][db.LuckyLevel].ToString ();
                    if (db.moneyDic["lucky"][db.LuckyLevel] == 0) {
                        obj.GetComponentInChildren<Text> ().text = "已满级";
                        obj.GetComponent<Button> ().interactable = false;
                    }
                } else {
                    Debug.Log ("金币不足");
                }
                break;
            case "NoBtn":
                int mNo = db.moneyDic["no"][db.NoLevel];
                if (db.Money >= mNo && db.NoLevel < db.moneyDic["no"].Count - 1) {
                    db.NoLevel++;
                    db.Money -= mNo;
                    obj.GetComponentInChildren<Text> ().text = db.moneyDic["no"][db.NoLevel].ToString ();
                    if (db.moneyDic["no"][db.NoLevel] == 0) {
                        obj.GetComponentInChildren<Text> ().text = "已满级";
                        obj.GetComponent<Button> ().interactable = false;
                    }
                } else {
                    Debug.Log ("金币不足");
                }
                break;
            // ADSBtn also gets Buy from Start, but its reward is handled by UnityADS through its
            // own onClick listener, so nothing happens here.
            case "ADSBtn":
                break;
            default:
                // Any other button that carries Buy and whose name matches no case, such as a
                // renamed upgrade button, lands here.
                Debug.LogError ("没有按钮");
                break;
        }

    }
}
