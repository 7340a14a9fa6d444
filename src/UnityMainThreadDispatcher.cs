using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs work handed over from other threads (socket and plug-in callbacks) on the main loop, in
/// Update. Each scene holds one; the first one lives on across scene loads, so coroutines it
/// started (server requests in flight) survive the switch from login to hospital and back.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher instance;
    private readonly Queue<Action> executionQueue = new Queue<Action>();

    public static UnityMainThreadDispatcher Instance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<UnityMainThreadDispatcher>();
            if (instance == null)
            {
                throw new Exception("UnityMainThreadDispatcher could not be found. Add it to the scene.");
            }
        }
        return instance;
    }

    private void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void Update()
    {
        // only the work queued before this frame; work queued while running waits for the next
        int count;
        lock (executionQueue)
        {
            count = executionQueue.Count;
        }
        for (int i = 0; i < count; i++)
        {
            Action action;
            lock (executionQueue)
            {
                action = executionQueue.Dequeue();
            }
            action();
        }
    }

    public void Enqueue(IEnumerator action)
    {
        Enqueue(() => { StartCoroutine(action); });
    }

    public void Enqueue(Action action)
    {
        lock (executionQueue)
        {
            executionQueue.Enqueue(action);
        }
    }
}
