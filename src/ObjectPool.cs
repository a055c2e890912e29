/*
 * Reuses instances of one prefab: GetInstance returns the first inactive pooled object that is not
 * destroyed, or else instantiates and records a new one, activating neither; ActionOnAll applies
 * an action to every recorded entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    [SerializeField]
    private GameObject _prefab;

    public List<GameObject> Pool = new List<GameObject>();

    /// <summary> An inactive pooled object, else a new instance of the prefab. </summary>
    public GameObject GetInstance()
    {
        GameObject instance = Pool.Find(x => x != null && !x.activeSelf);
        if (instance == null)
        {
            instance = Instantiate(_prefab);
            Pool.Add(instance);
        }
        return instance;
    }

    public void ActionOnAll(Action<GameObject> action)
    {
        foreach (GameObject instance in Pool)
        {
            action(instance);
        }
    }
}
