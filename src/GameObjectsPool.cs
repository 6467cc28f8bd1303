/*
 * Pools prefab instances by name. Init loads every prefab under Resources/Prefabs and creates an
 * empty list for each name. GetGo reuses an inactive instance or instantiates a new one, and
 * Recycle deactivates an object and stores it under its GameObject name, so pooled objects must
 * keep their prefab name. Init has to run before any GetGo or Recycle, because both dictionaries
 * start null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通用类, 对象池
/// </summary>
public class GameObjectsPool : MonoBehaviour
{
    private void OnDestroy()
    {
    }

    /// <summary>
    /// The lists hold only inactive instances waiting for reuse; an instance in use is in no list.
    /// </summary>
    private static Dictionary<string, List<GameObject>> GoDic;              // 每一个预制体拥有的一个或多个克隆体, 这是未激活的对象
    
    private static Dictionary<string, GameObject> PrefabDic;                // 保存某一路径下的所有预制体 (相对路径 Resources.Load())

    /// <summary>
    /// 初始化, 初始化了对象池
    /// </summary>
    public static void Init()
    {
        GoDic =     new Dictionary<string, List<GameObject>>();
        PrefabDic = new Dictionary<string, GameObject>();
        
        // When two prefabs share a name, only the first one loaded is kept.
        GameObject[] temp = Resources.LoadAll<GameObject>("Prefabs");                       // 万一我要加载预制体下的资源呢
        foreach (var item in temp)                                                                // 将所有预制体加进去, 但还没生成克隆体
        {
            if (!PrefabDic.ContainsKey(item.name))
            {
                PrefabDic.Add(item.name, item);
            }
            if (!GoDic.ContainsKey(item.name))              // 以预制体的名字作键, 保存预制体的克隆体
            {
                GoDic.Add(item.name, new List<GameObject>());               // 初始化时, 每个预制体都没克隆, 所以都是一个空的List
            }
        }
    }

    /// <summary>
    /// 从对象池中弹出一个, 激活并返回
    /// </summary>
    private static GameObject PoolPopGO(string key)
    {
        if (GoDic.ContainsKey(key))                     /*  键命中, 说明这个预制体有克隆体 */
        {
            GameObject temp;
            if (GoDic[key].Count > 0)                        /*  键命中且数量 > 0,  已经有一个或多个克隆体啦, 那么就找没激活的克隆体来用 */
            {
                // Taking index 0 while Recycle appends makes reuse first-in, first-out.
                temp = GoDic[key][0];         // 选一个没激活的
                if (temp.activeInHierarchy)
                {
                    Debug.LogError("出错了哦, 为什么对象池里会有失活的物体呢");
                }
                GoDic[key].Remove(temp);
                if (temp == null)
                {
                    Debug.LogError("出错了哦, 为什么对象池里会有空物体呢");
                }
                // Activation here, and likewise Instantiate below, runs the object's OnEnable
                // before any GetGo overload sets its parent, position or rotation, so OnEnable
                // still sees its old placement.
                temp.SetActive(true);
            }
            else                                                                            /*  键命中但数量 == 0, 没有任何一个对象, 那么就实例化一个无名克隆体 */                 
            {
                // Instantiate adds a "(Clone)" suffix to the name; renaming to the key lets
                // Recycle find the right list later.
                temp = Instantiate(PrefabDic[key]);
                temp.name = key;
            }
            return temp;
        }
        // An unknown key logs an error and returns null.
        Debug.LogError("对象池中找不到: " + key + ", 无法创建");
        return null;
    }

    /// <summary>
    /// 生成一个对象
    /// </summary>
    public static GameObject GetGo(string name)
    {
        return PoolPopGO(name);
    }
    /// <summary>
    /// 生成一个对象
    /// </summary>
    public static GameObject GetGo(string name, Transform trs)
    {
        var go = PoolPopGO(name);
        // SetParent with one argument keeps the world position, so the object stays where its last
        // use or the prefab left it.
        go.transform.SetParent(trs);
        return go;
    }
    /// <summary>
    /// 生成一个对象
    /// </summary>
    public static GameObject GetGo(string name, Vector3 pos)
    {
        var go = PoolPopGO(name);
        go.transform.position = pos;
        return go;
    }
    /// <summary>
    /// 生成一个对象
    /// </summary>
    public static GameObject GetGo(string name, Vector3 pos, Transform trs)
    {
        var go = PoolPopGO(name);
        // Parenting first and then setting position places the object at pos in world space,
        // whatever the parent's transform is.
        go.transform.SetParent(trs);
        go.transform.position = pos;
        return go;
    }
    /// <summary>
    /// 生成一个对象
    /// </summary>
    public static GameObject GetGo(string name, Vector3 pos, Quaternion ros)
    {
        var go = PoolPopGO(name);
        go.transform.position = pos;
        go.transform.rotation = ros;
        return go;
    }
    /// <summary>
    /// 生成一个对象
    /// </summary>
    public static GameObject GetGo(string name, Vector3 pos, Vector3 tar)
    {
        var go = PoolPopGO(name);
        go.transform.position = pos;
        // LookAt turns the object's forward axis toward tar.
        go.transform.LookAt(tar);
        return go;
    }
    /// <summary>
    /// 生成一个对象
    /// </summary>
    public static GameObject GetGo(string name, Vector3 pos, Quaternion ros, Transform trs)
    {
        var go = PoolPopGO(name);
        go.transform.position = pos;
        go.transform.rotation = ros;
        // The parent is set last, and because the world position is kept, pos and ros remain
        // world-space values.
        go.transform.SetParent(trs);
        return go;
    }
    /// <summary>
    /// 回收对象
    /// </summary>
    public static void Recycle(Transform go)
    {
        if (GoDic.ContainsKey(go.name))
        {
            // An object already in its list is ignored here without an error, unlike in the
            // GameObject overload.
            if (!GoDic[go.name].Contains(go.gameObject))
            {
                GoDic[go.name].Add(go.gameObject);
                // Deactivation runs OnDisable and stops the object's coroutines; pooled scripts
                // such as Enemy and Gun do their setup in OnEnable, which runs again on reuse.
                go.gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.LogError("对象池中找不到: " + go.name + ", 无法回收");
        }
    }
    /// <summary>
    /// 回收对象
    /// </summary>
    public static void Recycle(GameObject go)
    {
        if (GoDic.ContainsKey(go.name))
        {
            if (!GoDic[go.name].Contains(go))
            {
                GoDic[go.name].Add(go);
                go.SetActive(false);
            }
            else
            {
                Debug.LogError("出错了哦, 不能把一个东西往对象池里放2遍");
            }
        }
        else
        {
            Debug.LogError("对象池中找不到: " + go.name + ", 无法回收");
        }
    }
}
