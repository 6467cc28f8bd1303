using UnityEngine;

public class Bullet : MonoBehaviour {

    public float moveSpeed = 800;
    public float damage = 1;
    float lifeTime;
    float nowTime;

    /// <summary>
    /// Lifetime counts from OnEnable and grows by a tenth per RangeLevel, so bullets fly further.
    /// </summary>
    void OnEnable () {
        nowTime = 0;
        lifeTime = 1 + Database.instance.RangeLevel * 0.1f;
    }

    void Update () {
        nowTime += Time.deltaTime;
        if (nowTime > lifeTime) {
            GameObjectsPool.Recycle (transform);
        }
        transform.position += transform.up * Time.deltaTime * moveSpeed * (1 + Database.instance.SpeedLevel * 0.1f);
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.tag == "Enemy") {
            // Each DamageLevel adds a fifth of the prefab's damage.
            other.GetComponent<Enemy> ().GetDamage (damage * (1 + Database.instance.DamageLevel * 0.2f));
            GameObjectsPool.Recycle (gameObject);
        }
    }
}
