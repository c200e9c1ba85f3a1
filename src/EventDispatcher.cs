using System;
using System.Collections.Generic;

/// <summary>
/// Event hub: listeners per EventID. A listener registered twice runs twice, and RemoveListener
/// takes away one registration.
/// </summary>
public class EventDispatcher : Singleton<EventDispatcher>
{
    private readonly Dictionary<EventID, List<Action<object>>> listeners = new Dictionary<EventID, List<Action<object>>>();

    public void RegisterListener(EventID eventID, Action<object> callback)
    {
        List<Action<object>> list;
        if (!listeners.TryGetValue(eventID, out list))
        {
            list = new List<Action<object>>();
            listeners[eventID] = list;
        }
        list.Add(callback);
    }

    public void RemoveListener(EventID eventID, Action<object> callback)
    {
        List<Action<object>> list;
        if (listeners.TryGetValue(eventID, out list))
        {
            list.Remove(callback);
        }
    }

    public void PostEvent(EventID eventID, object param = null)
    {
        List<Action<object>> list;
        if (!listeners.TryGetValue(eventID, out list))
        {
            return;
        }
        // A copy is walked, so listeners may register or remove while the event runs; one removed
        // meanwhile is skipped.
        foreach (Action<object> callback in list.ToArray())
        {
            if (list.Contains(callback))
            {
                callback(param);
            }
        }
    }
}
