/*
 * Wraps a Gamelogic MonoBehaviourPool so pooled objects can return themselves. GetObjectFromPool
 * grows the pool by one when it is empty and records this wrapper on the object. ReturnObject
 * moves the object under a scene object named after the pool, then releases it, and objects the
 * pool destroys go through KillAction.
 */
using Gamelogic.Extensions;
using System;
using UnityEngine;

public class MonoPoolWrapper<T> : IMonoPool where T : MonoPoolObject
{
    private readonly MonoBehaviourPool<T> monoPool;
    private string poolName;
    private GameObject poolParent;

    private const string DefaultPoolName = "Pooled objects";

    public MonoPoolWrapper(T prefab, int initialCount, Action<T> setToSleep, Action<T> wakeUp, string poolName = null)
    {
        if (poolName == null)
        {
            poolName = prefab.name;
        }
        this.poolName = poolName;

        // In test runs the inner pool stays null, and only ClearPool checks for that.
        if (HossimSettings.IsTesting)
        {
            monoPool = null;
        } else
        {
            monoPool = new MonoBehaviourPool<T>(prefab, initialCount, this.KillAction, setToSleep, wakeUp, PoolParent.transform);
        }        
    }

    /// <summary>
    /// Found by name on first use. When no scene object has that name, a new one is created under
    /// the object named DefaultPoolName, which must then exist.
    /// </summary>
    public GameObject PoolParent
    {
        get
        {
            if (poolParent == null)
            {
                poolParent = GameObject.Find(poolName);
                if (poolParent == null)
                {
                    poolParent = new GameObject(poolName);
                    poolParent.transform.SetParent(GameObject.Find(DefaultPoolName).transform);
                }
            }

            return poolParent;
        }
    }

    public T GetObjectFromPool()
    {
        T retrievedObject = null;
        if (!monoPool.IsObjectAvailable)
        {
            retrievedObject = IncCapacityAndReturnObj();
        }
        else
        {
            retrievedObject = monoPool.GetNewObject();
        }
        retrievedObject.SetMonoPool(this);
        return retrievedObject;
    }

    /// <summary>
    /// Returns null when growing by one still leaves no object available.
    /// </summary>
    private T IncCapacityAndReturnObj()
    {
        monoPool.IncCapacity(1);
        if (monoPool.IsObjectAvailable)
        {
            return monoPool.GetNewObject();
        }

        return null;
    }

    public void ReturnObject(MonoPoolObject pooledObj)
    {
        if (PoolParent != null && pooledObj != null)
        {
            // Passing true keeps the world position while the object is reparented.
            pooledObj.transform.SetParent(PoolParent.transform, true);
        }

        monoPool.ReleaseObject(pooledObj as T);
    }

    public void ClearPool()
    {
        if (monoPool != null)
        {
            monoPool.Clear();
        }
    }

    private void KillAction(T obj)
    {
        if (obj != null)
        {
            GameObject.Destroy(obj.gameObject);
        }
    }
}
