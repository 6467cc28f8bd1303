using UnityEngine;

public class Line : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Each enemy that crosses the line costs 1 HP; the game ends when HP reaches 0 or below,
        // and the enemy itself is not removed here.
        if (collision.tag == "Enemy")
        {
            Database.instance.Hp--;
            if (Database.instance.Hp <= 0)
            {
                BattleMgr.instance.GameOver();
            }
        }
    }
}
