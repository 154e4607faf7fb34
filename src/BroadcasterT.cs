/*
 * Typed publish-subscribe: Subscribe adds a callback and returns its cancel action, and only a MIC
 * holder can raise the event, through the private say.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Broadcaster whose event carries a value.
/// </summary>
public class Broadcaster<T>
{
    private class Listener
    {
        public Action<T> Callback;
    }

    private readonly List<Listener> listeners = new List<Listener>();

    /// <summary>
    /// Returns the action that cancels this subscription.
    /// </summary>
    public Action Subscribe(Action<T> listener)
    {
        return add(listener);
    }

    private Action add(Action<T> callback)
    {
        var listener = new Listener { Callback = callback };
        listeners.Add(listener);
        // Removes this wrapper, not the delegate, so a callback subscribed twice needs both of its
        // cancels.
        return () => listeners.Remove(listener);
    }

    private void say(T value)
    {
        foreach (var listener in listeners.ToArray())
        {
            // Dispatch walks a copy, so callbacks may cancel mid-loop; this skips any listener
            // already cancelled.
            if (!listeners.Contains(listener))
                continue;

            listener.Callback(value);
        }
    }

    public class MIC
    {
        public Broadcaster<T> Broadcaster { get; } = new Broadcaster<T>();

        public void Say(T value)
        {
            Broadcaster.say(value);
        }
    }
}
