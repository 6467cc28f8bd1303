/*
 * Returns its object to GameObjectsPool 2.5 seconds after each activation; the coroutine starts
 * again on every reuse from the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HitParticle : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(Recycle());
    }

    private void Update()
    {

    }

    IEnumerator Recycle()
    {
        yield return new WaitForSeconds(2.5f);
        GameObjectsPool.Recycle(transform);
    }
}
