/*
 * Drifts a pooled coin down its own up axis, recycles it after twenty seconds, and adds its money
 * to Database when it touches a Gun-tagged collider.
 */
using UnityEngine;
using DG.Tweening;

public class Coin : MonoBehaviour {

    RectTransform rectTransform;
    public float moveSpeed = 50;
    float lifeTime = 20;
    public int money;
    float nowTime;

    /// <summary>
    /// The age counter restarts each time the coin is reused from the pool.
    /// </summary>
    void OnEnable () {
        nowTime = 0;
    }

    void Update () {
        nowTime += Time.deltaTime;
        if (nowTime > lifeTime) {
            GameObjectsPool.Recycle (transform);
        }
        transform.position -= transform.up * Time.deltaTime * moveSpeed;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.tag == "Gun") {
            Database.instance.Money += money;
            GameObjectsPool.Recycle(gameObject);
        }
    }
}
