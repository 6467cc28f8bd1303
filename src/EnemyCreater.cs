/*
 * Spawns enemies on a timer and drives difficulty. Update accumulates time and spawns one enemy
 * per gapTime, and after every 11 spawns it raises Level, whose setter shortens gapTime. Enemy
 * reads Level through the static instance to scale its health.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyCreater : MonoBehaviour
{
    public static EnemyCreater instance;
    private int level = 1;
    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
            // Level 2 gives 2.3 s between spawns; from Level 23 the gap stays at the 0.2 s floor.
            gapTime = 2.5f - level * 0.1f;
            if (gapTime < 0.2f)
            {
                gapTime = 0.2f;
            }
        }
    }


    private float gapTime = 2.5f;
    private int enemyNum;
    private float nowTime;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        nowTime += Time.deltaTime;

        if (nowTime > gapTime)
        {
            nowTime = 0;
            CreateEnemy();
            enemyNum++;
            // enemyNum reaches 11 before this test passes, so each level lasts 11 spawns.
            if (enemyNum > 10)
            {
                enemyNum = 0;
                Level++;
            }
        }
    }

    private void CreateEnemy()
    {
        float x = Random.Range(50f, BattleMgr.instance.screenX - 50f);
        // Enemies start 10 to 100 units above the top edge and at least 50 units from either side.
        float y = Random.Range(BattleMgr.instance.screenY + 10f, BattleMgr.instance.screenY + 100f);
        GameObjectsPool.GetGo("Enemy", new Vector2(x, y), BattleMgr.instance.canvas);
    }
}
