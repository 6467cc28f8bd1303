using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BattleMgr : MonoBehaviour
{
    public static BattleMgr instance;
    public Transform canvas;
    public Transform matrix;
    public float screenX;
    public float screenY;
    /// <summary>
    /// The loose guns, which CheakTriple looks through for three of one level.
    /// </summary>
    public List<Gun> allGunsList;
    public List<Gun> connectedGunsList;

    private void Awake()
    {
        instance = this;
        GameObjectsPool.Init();
        Time.timeScale = 1;
        screenX = Screen.width;
        screenY = Screen.height;
    }

    private void Start()
    {
        Database.instance.Hp = 3 + Database.instance.HpLevel;
        // The setter shows the stored coins on the top bar.
        Database.instance.Money = Database.instance.Money;
    }

    /// <summary>
    /// 检测三连: three loose guns of one level are handed to a TripleUniter
    /// </summary>
    public void CheakTriple(Gun gun)
    {
        if (!allGunsList.Contains(gun))
        {
            allGunsList.Add(gun);
        }
        List<Gun> sameLevel = allGunsList.FindAll(item => item.Level == gun.Level);
        if (sameLevel.Count >= 3)
        {
            TripleUniter uniter = GameObjectsPool.GetGo("TripleUniter", canvas).GetComponent<TripleUniter>();
            for (int i = 0; i < 3; i++)
            {
                allGunsList.Remove(sameLevel[i]);
                uniter.gunsList.Add(sameLevel[i]);
            }
        }
    }

    public void GameOver()
    {
        Time.timeScale = 0;
        TechnologyUIMgr.seq.Play();
    }
}
