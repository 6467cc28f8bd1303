/*
 * Holds the store level, saved in PlayerPrefs, and the number of display slots derived from it,
 * and Refresh replaces the displayed guns with a fresh set from the pool, one per slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class Store : MonoBehaviour {

    //表示商店的等级
    int storeLevel;
    public int StoreLevel {
        get { return storeLevel; }
        set {
            storeLevel = value;
            StoreVolume = storeLevel + 5;
            PlayerPrefs.SetInt ("StoreLevel", StoreLevel);
        }
    }
    //展示柜的数量
    int storeVolume;
    public int StoreVolume {
        get { return storeVolume; }
        // Values above 10 are ignored and the old count stays; e.g. setting StoreLevel to 6 gives
        // 11, so the volume keeps its previous value.
        set { if(value <= 10) storeVolume = value; }
    }

    public static Store instance;
    //表示商店带景的商品
    List<Gun> Goods = new List<Gun> ();
    void Awake () {
        instance = this;
        // A missing key reads as 0.
        storeLevel = PlayerPrefs.GetInt ("StoreLevel");
        StoreVolume = storeLevel + 2;
    }

    void Update () {

    }

    public void Refresh () {
        for (int i = 0; i < Goods.Count; i++) {
            foreach (Transform child in Goods[i].transform) {
                GameObjectsPool.Recycle (child);
            }
            GameObjectsPool.Recycle (Goods[i].gameObject);
        }
        Goods.Clear ();
        for (int i = 0; i < storeVolume; i++) {
            Goods.Add (GameObjectsPool.GetGo ("Gun", transform.position, transform).GetComponent<Gun> ());
        }

    }
}
