/*
 * Runs a falling enemy taken from the pool. Each activation resets it and re-rolls its speed,
 * colour and health, and Update moves it down while speeding up. GetDamage lowers its health and
 * speed and knocks it upward, and the NowHp setter resizes it and calls Die once health drops
 * below zero. Die spawns effects and drops, then returns the enemy to GameObjectsPool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    private float nowHp;
    private float randomMultiple;
    /// <summary>
    /// Guards Die so that further hits below zero cannot trigger it twice; OnEnable sets it again
    /// for a reused enemy.
    /// </summary>
    private bool isAlive;
    public float NowHp
    {
        get
        {
            return nowHp;
        }
        set
        {
            nowHp = value;
            if (nowHp < 0)
            {
                nowHp = 0;
                if (isAlive)
                {
                    isAlive = false;
                    Die();
                }
            }
            else if (nowHp >= maxHp)
            {
                nowHp = maxHp;
                rectTransform.localScale = Vector3.one * Mathf.Sqrt(randomMultiple);
            }
            else 
            {
                // Scale is sqrt(randomMultiple × nowHp / maxHp), so area tracks remaining health:
                // randomMultiple 4 at half health gives 2 × sqrt(0.5) ≈ 1.41.
                rectTransform.localScale = Vector3.one * Mathf.Sqrt(randomMultiple) * Mathf.Sqrt(nowHp / maxHp);
            }
            text.text = Mathf.Ceil(nowHp).ToString();
            // Scale is floored at 1, so hurt or low-level enemies stay at base size.
            if (rectTransform.localScale.x < 1)
            {
                rectTransform.localScale = Vector3.one;
            }
        }
    }

    private float moveSpeed;
    private float maxSpeed;
    public float MoveSpeed
    {
        get
        {
            return moveSpeed;
        }
        set
        {
            moveSpeed = value;
            // Speed is held within 0 to maxSpeed; GetDamage reduces it and Update adds to it each
            // frame.
            if (moveSpeed < 0)
            {
                moveSpeed = 0;
                return;
            }
            if (moveSpeed > maxSpeed)
            {
                moveSpeed = maxSpeed;
            }
        }
    }
    private RectTransform rectTransform;


    Image image;
    Text text;
    private void OnEnable()
    {
        isAlive = true;
        // maxHp must be reset here because RandomHp multiplies it, and a pooled enemy would
        // otherwise compound its previous health.
        maxHp = 10;
        // The integer Random.Range excludes its upper bound, so maxSpeed is 40 to 159.
        maxSpeed = 100 + Random.Range(-60, 60);
        MoveSpeed = maxSpeed;
        // The RectTransform and Text must be fetched before RandomHp, because its NowHp assignment
        // writes to both.
        rectTransform = GetComponent<RectTransform>();
        text = GetComponentInChildren<Text>();
        RandomColor();
        RandomHp();
        text.text = Mathf.Ceil(NowHp).ToString();
    }

    void RandomHp()
    {
        // Health scales with the spawner's level: at Level 6 the multiple is 3 to 6, capped at 10,
        // so maxHp is 30 to 60.
        randomMultiple = Random.Range(EnemyCreater.instance.Level * 0.5f, EnemyCreater.instance.Level);
        if (randomMultiple > 10)
        {
            randomMultiple = 10;
        }
        maxHp *= randomMultiple;
        NowHp = maxHp;
    }

    float maxHp = 10;
    public void GetDamage(float damage)
    {
        // per is the damage as a fraction of maxHp: 10 damage on maxHp 40 gives 0.25, which cuts
        // speed by a quarter and pushes the enemy up 15 units.
        float per = damage / maxHp;

        NowHp -= damage;

        MoveSpeed -= per * MoveSpeed;

        // The enemy's position is in screen space, so it is converted to a world point for the
        // particle, with z set to 0.
        Vector3 pos = Camera.main.ScreenToWorldPoint(this.transform.position);
        pos.z = 0;
        GameObject go = GameObjectsPool.GetGo("Particle_Hit", pos);
        go.transform.localScale = this.transform.localScale * 0.7f;
        this.transform.position += Vector3.up * 60 * per;
    }

    void Die()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(this.transform.position);
        pos.z = 0;
        GameObject go = GameObjectsPool.GetGo("Particle_Star", pos);
        go.transform.localScale = this.transform.localScale * 0.7f;

        float dropChance = Database.instance.LuckyLevel;
        // Random.Range(0, 100) yields 0 to 99, so the gun drops with LuckyLevel × 5 percent
        // chance; LuckyLevel 4 gives 20%.
        if (Random.Range(0, 100) < dropChance * 5)
        {
            GameObject obj = GameObjectsPool.GetGo("Gun", this.transform.position, BattleMgr.instance.canvas);
            BattleMgr.instance.CheakTriple(obj.GetComponent<Gun>());
        }
        
        GameObject coin = GameObjectsPool.GetGo("Coin", this.transform.position, BattleMgr.instance.canvas);
        // The reward grows with health: maxHp 30 with MoneyLevel 1 pays ceil(30 × 1.5) = 45.
        coin.GetComponent<Coin>().money = Mathf.CeilToInt(maxHp * (1f + Database.instance.MoneyLevel / 2f));
        GameObjectsPool.Recycle(this.transform);
    }

    private void Update()
    {
        transform.position += Vector3.down * Time.deltaTime * MoveSpeed;
        // The speed-up is added per frame and capped at maxSpeed by the setter.
        MoveSpeed += 3f;
    }

    private void RandomColor()
    {
        float first = 1;
        float second = 0.5882353f;
        // Each colour has one channel at 1, one at the fixed lower value and one random value
        // between them, in random order.
        float third = Random.Range(second, first);
        image = this.gameObject.GetComponent<Image>();

        List<float> floats = new List<float>();
        floats.Add(first);
        floats.Add(second);
        floats.Add(third);
        List<float> shuffled = new List<float>();
        // Picking without replacement shuffles the three values; Remove drops the first equal
        // value, so this still works if the random value equals one of the fixed ones.
        for (int i = 0; i < 3; i++)
        {
            shuffled.Add(floats[Random.Range(0, floats.Count)]);
            floats.Remove(shuffled[i]);
        }

        image.color = new Color(shuffled[0], shuffled[1], shuffled[2]);
    }
}
