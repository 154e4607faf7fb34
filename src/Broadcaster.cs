using System;
using System.Collections.Generic;

/// <summary>
/// The listening half of an event. Only the owner keeps the MIC, which says the event.
/// </summary>
public class Broadcaster
{
    private class Listener
    {
        public Action Callback;
        public bool Once;
    }

    private readonly List<Listener> listeners = new List<Listener>();

    /// <summary>
    /// Returns the action that cancels this subscription.
    /// </summary>
    public Action Subscribe(Action listener)
    {
        return add(listener, false);
    }

    /// <summary>
    /// Called at the next Say only; returns the action that cancels it before then.
    /// </summary>
    public Action SubscribeOnce(Action listener)
    {
        return add(listener, true);
    }

    private Action add(Action callback, bool once)
    {
        var listener = new Listener { Callback = callback, Once = once };
        listeners.Add(listener);
        return () => listeners.Remove(listener);
    }

    private void say()
    {
        // A listener may subscribe or cancel while the event is said, so a copy is walked.
        foreach (var listener in listeners.ToArray())
        {
            // Skips one cancelled by an earlier listener of this same call.
            if (!listeners.Contains(listener))
                continue;

            if (listener.Once)
                listeners.Remove(listener);

            listener.Callback();
        }
    }

    public class MIC
    {
        public Broadcaster Broadcaster { get; } = new Broadcaster();

        public void Say()
        {
            Broadcaster.say();
        }
    }
}
