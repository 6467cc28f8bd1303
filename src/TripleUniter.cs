/*
 * Merges a list of guns into one gun of the next level. On its first Update it averages their
 * positions into a merge point and records each gun's distance to it; every frame, starting with
 * that one, it spins the guns around the point while pulling them in. When the first gun comes
 * within 10 units, the guns and their children are recycled, a Gun one level higher is spawned
 * there and passed to BattleMgr.CheakTriple, and this object recycles itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TripleUniter : MonoBehaviour {
    //来存储3个枪，这三个枪是构成这三连的Gun
    public List<Gun> gunsList;
    //聚集时的速度
    float TurnSpeed = 300;
    float moveSpeed = 200;
    int level;
    Vector3 unitePos;
    //来存储聚合点距离三个gun的距离
    List<float> distances;
    //只执行一次的方法
    bool isFirstTime = true;

    void OnEnable () {
        gunsList = new List<Gun> ();
        distances = new List<float>();
        unitePos = Vector3.zero;
        isFirstTime = true;
    }

    void Update () {
        //当gunList有数据时候再做聚合
        if (isFirstTime) {
            isFirstTime = false;
            GetUnitePos ();
        }
        MoveToUnite ();

    }
    //计算聚合点的位置
    void GetUnitePos () {

        //聚合点的位置是3个枪的中心点
        for (int i = 0; i < gunsList.Count; i++) {
            unitePos += gunsList[i].transform.position;
        }
        unitePos /= gunsList.Count;
        //获取每一个枪距离聚合点的长度
        for (int i = 0; i < gunsList.Count; i++) {
            distances.Add(Vector3.Distance(unitePos , gunsList[i].transform.position));
        }
        //要保存当前合体枪的等级
        level = gunsList[0].Level;
    }

    void MoveToUnite () {
        for (int i = 0; i < gunsList.Count; i++) {
            gunsList[i].transform.RotateAround (unitePos, Vector3.forward, TurnSpeed * Time.deltaTime);
            // Speed is distance/0.5 per second, so each gun would close its starting gap in about
            // half a second; e.g. 200 units gives 400 units per second.
            gunsList[i].transform.position = Vector2.MoveTowards (gunsList[i].transform.position, unitePos, distances[i]/0.5f* Time.deltaTime);
        }
        //当三枪距离聚合点特别近的时候
        if (Vector2.Distance (gunsList[0].transform.position, unitePos) < 10) {
            for (int i = 0; i < gunsList.Count; i++) {
                gunsList[i].transform.rotation = Quaternion.identity;
                //枪身上可能存在的子物体也要回收，因为现在做了三个枪身，每个枪身上有一个子物体
                foreach (Transform child in gunsList[i].transform) {
                    GameObjectsPool.Recycle(child);
                }
                GameObjectsPool.Recycle(gunsList[i].gameObject);
            }

            Gun gun = GameObjectsPool.GetGo("Gun" , unitePos ,Quaternion.identity ,BattleMgr.instance.canvas).GetComponent<Gun>();
            gun.Level = level + 1;
            //必须要调用BattleMgr里面的检测合体方法
            BattleMgr.instance.CheakTriple(gun);
            GameObjectsPool.Recycle(transform);
        }
    }
}
