/*
 * Base class for pooled scene objects: the default sleep and awake delegates call the overridable
 * OnSleep and OnAwake hooks. ReturnToPool hands the object back to whichever pool SetMonoPool
 * recorded.
 */
using System;
using UnityEngine;

public class MonoPoolObject : MonoBehaviour
{
    protected IMonoPool monoPool;

    public static Action<MonoPoolObject> DefaultSleepAction = delegate (MonoPoolObject obj)
    {
        if (obj != null)
        {
            obj.OnSleep();
        }
    };
    public static Action<MonoPoolObject> DefaultAwakeAction = delegate (MonoPoolObject obj)
    {
        if (obj != null)
        {
            obj.OnAwake();
        }
    };

    protected virtual void OnSleep()
    {
        gameObject.SetActive(false);
        // Rotation is reset so a reused object does not keep its previous turn.
        gameObject.transform.localRotation = Quaternion.identity;
    }

    protected virtual void OnAwake()
    {
        gameObject.SetActive(true);
    }

    public void SetMonoPool(IMonoPool pool)
    {
        monoPool = pool;
    }

    /// <summary>
    /// Does nothing until a pool is set; MonoPoolWrapper.GetObjectFromPool sets it.
    /// </summary>
    public void ReturnToPool()
    {
        if (monoPool != null)
        {
            monoPool.ReturnObject(this);
        }
    }
}
