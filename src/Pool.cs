/*
 * Object pool filled with countStart inactive copies at start. GetObject hands out the first
 * inactive copy without activating it, so the caller activates it and deactivating it returns it.
 * When all copies are active, it makes a new one only if addCount is set and otherwise returns
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
    public GameObject poolObject;
    public int countStart;
    public bool addCount;

    private List<GameObject> poolList;

    private void Start()
    {
        poolList = new List<GameObject>(countStart);

        for (int i = 0; i < countStart; i++)
        {
            GameObject go = Instantiate(poolObject);
            go.SetActive(false);
            poolList.Add(go);
        }

    }

    public GameObject GetObject()
    {
        for (int i = 0; i < poolList.Count; i++)
        {
            if (!poolList[i].activeSelf)
            {
                return poolList[i];
            }
        }

        if (addCount)
        {
            // The new copy stays active and joins the pool.
            GameObject go = Instantiate(poolObject);
            poolList.Add(go);
            return go;
        }

        return null;
    }
}
