/*
 * Resets all nine upgrade levels on the shared Database to zero and sets money to ten million at
 * Start, giving a fresh, well-funded state for trying out purchases.
 */
using UnityEngine;

//做测试的脚本
public class Test : MonoBehaviour
{
    Database database;
    void Start()
    {
        database = Database.instance;
        database.HpLevel = 0;
        database.DamageLevel = 0;
        database.LuckyLevel = 0;
        database.MatrixLevel = 0;
        database.MoneyLevel = 0;
        database.NoLevel = 0;
        database.RangeLevel = 0;
        database.RateLevel = 0;
        database.SpeedLevel = 0;
        database.Money = 10000000;
    }

    void Update()
    {
        
    }
}
