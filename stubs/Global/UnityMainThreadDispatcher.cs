// Stand-in for the UnityMainThreadDispatcher helper (global namespace): actions queued from any thread run on
// the dispatcher's next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static UnityMainThreadDispatcher instance;
    static readonly Queue<Action> queue = new Queue<Action>();

    static UnityMainThreadDispatcher()
    {
        Engine.Resetting += () => { lock (queue) queue.Clear(); };
    }

    public static UnityMainThreadDispatcher Instance()
    {
        if (instance == null)
            instance = FindObjectOfType<UnityMainThreadDispatcher>();
        // When no dispatcher exists, one is created here, whereas the usual helper throws.
        if (instance == null)
            instance = new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void Enqueue(Action action)
    {
        lock (queue)
            queue.Enqueue(action);
    }

    void Update()
    {
        while (true)
        {
            Action action;
            lock (queue)
            {
                if (queue.Count == 0)
                    return;
                action = queue.Dequeue();
            }
            action();
        }
    }
}
