/*
 * Wraps a C# event and records each subscriber in a list next to the delegate, so Clear can
 * unsubscribe them all. The parameterless version also has consumable listeners, which Invoke
 * removes after they run once. Listeners join through AddListener or the + operator and leave
 * through RemoveListener or the - operator, and each of these updates both the lists and the
 * event. Comparing with a delegate uses the combined invocation list, so == null asks whether any
 * listener is attached. The finalizer calls Clear.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UEventHandler
{
    public delegate void EventHandler();

	~UEventHandler()
	{
		Clear();
    }

	/// <summary>
	/// A delegate may appear in both lists and more than once; each Add here is paired with one +=
	/// on onTrigger.
	/// </summary>
	List<EventHandler> consumableSubscribers = new List<EventHandler>();
	List<EventHandler> subscribers = new List<EventHandler>();
	
    event EventHandler onTrigger;

    public void Clear()
	{
		ClearSubscribers(subscribers);
		ClearSubscribers(consumableSubscribers);
	}

	void ClearSubscribers(List<EventHandler> subscribers) 
	{
        for (int i = 0; i < subscribers.Count; i++)
        {
			// Delegate removal takes out the last matching occurrence, so a listener added twice
			// needs two removals, one per list entry.
			onTrigger -= subscribers[i];
        }

		subscribers.Clear();
	}

	/// <summary>
	/// A multicast delegate equals another delegate only when their invocation lists match; with no
	/// listeners, this equals only null.
	/// </summary>
	public override bool Equals(object value)
	{
		if(ReferenceEquals(onTrigger, null))
			return ReferenceEquals(value, null);
		else
			return onTrigger.Equals(value);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

    public void Invoke()
    {
        // Consumables are cleared only when a listener existed, after all listeners ran. A
        // consumable added by a listener during this call is not invoked now, since the delegate
        // was already read, yet the clear that follows removes it. If a listener throws, the clear
        // is skipped.
        if (onTrigger != null)
        {
            onTrigger();
			ClearSubscribers(consumableSubscribers);
        }
    }

    public void AddConsumableListener(EventHandler c1)
    {
        onTrigger += c1;
		consumableSubscribers.Add(c1);
    }

    public void AddListener(EventHandler c1)
    {
        onTrigger += c1;
		subscribers.Add(c1);
    }

	/// <summary>
	/// Removes one occurrence from the event and from each list; a delegate that was never added
	/// leaves all three unchanged.
	/// </summary>
	public void RemoveListener(EventHandler c1)
	{
		onTrigger -= c1;
		consumableSubscribers.Remove(c1);
		subscribers.Remove(c1);
	}

    /// <summary>
    /// Registers a regular, not consumable, listener and returns the same instance, so h += f
    /// changes h in place; a null c1 throws NullReferenceException.
    /// </summary>
    public static UEventHandler operator +(UEventHandler c1, EventHandler c2)
    {
        c1.onTrigger += c2;
		c1.subscribers.Add(c2);
        return c1;
    }

    /// <summary>
    /// Unlike RemoveListener, this leaves the consumable list untouched.
    /// </summary>
    public static UEventHandler operator -(UEventHandler c1, EventHandler c2)
    {
        c1.onTrigger -= c2;
		c1.subscribers.Remove(c2);
		return c1;
    }

	public static bool operator != (UEventHandler c1, EventHandler c2)
	{
		if (ReferenceEquals(c1.onTrigger, null))
			return !ReferenceEquals(c2, null);
		else
			return !c1.onTrigger.Equals(c2);
	}

	/// <summary>
	/// Compares a handler with a delegate, not with another handler; for example, after h += f with
	/// f the only listener, h == f is true and h == null is false.
	/// </summary>
	public static bool operator == (UEventHandler c1, EventHandler c2)
	{
		if (ReferenceEquals (c1.onTrigger, null))
			return ReferenceEquals (c2, null);
		else
			return c1.onTrigger.Equals (c2);
	}
}

/// <summary>
/// One-argument version without consumable listeners; Invoke passes t1 to every listener.
/// </summary>
[Serializable]
public class UEventHandler<T1>
{
    public delegate void EventHandler(T1 t1);

	~UEventHandler()
	{
		Clear();
	}

	List<EventHandler> subscribers = new List<EventHandler>();

	event EventHandler onTrigger;

    public void Clear()
    {
		for(int index = 0; index < subscribers.Count; index++)
		{
			onTrigger -= subscribers [index];
		}

		// Setting the event to null also drops any delegate that the loop did not remove.
		onTrigger = null;
    }

	public override bool Equals(object value)
	{
		if (ReferenceEquals(onTrigger, null))
			return ReferenceEquals(value, null);
		else
			return onTrigger.Equals (value);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode ();
	}

    public void Invoke(T1 t1)
    {
        if (onTrigger != null)
        {
            onTrigger(t1);
        }
    }

    public static UEventHandler<T1> operator +(UEventHandler<T1> c1, EventHandler c2)
    {
        c1.onTrigger += c2;
		c1.subscribers.Add (c2);
        return c1;
    }

    public static UEventHandler<T1> operator -(UEventHandler<T1> c1, EventHandler c2)
    {
        c1.onTrigger -= c2;
		c1.subscribers.Remove (c2);
		return c1;
    }

	public static bool operator != (UEventHandler<T1> c1, EventHandler c2)
	{
		if (ReferenceEquals(c1.onTrigger, null))
			return !ReferenceEquals(c2, null);
		else
			return !c1.onTrigger.Equals(c2);
	}

	public static bool operator == (UEventHandler<T1> c1, EventHandler c2)
	{
		if (ReferenceEquals(c1.onTrigger, null))
			return ReferenceEquals(c2, null);
		else
			return c1.onTrigger.Equals(c2);
	}
}

/// <summary>
/// Two-argument version that works like the one-argument handler, passing t1 and t2.
/// </summary>
[Serializable]
public class UEventHandler<T1, T2>
{
    public delegate void EventHandler(T1 t1, T2 t2);

	~UEventHandler()
	{
		Clear();
	}

	List<EventHandler> subscribers = new List<EventHandler>();

	event EventHandler onTrigger;

    public void Clear()
    {
		for(int index = 0; index < subscribers.Count; index++)
		{
			onTrigger -= subscribers [index];
		}

		onTrigger = null;
    }

	public override bool Equals(object value)
	{
		if (ReferenceEquals(onTrigger, null))
			return ReferenceEquals(value, null);
		else
			return onTrigger.Equals (value);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode ();
	}

    public void Invoke(T1 t1, T2 t2)
    {
        if (onTrigger != null)
        {
            onTrigger(t1, t2);
        }
    }

    public static UEventHandler<T1, T2> operator +(UEventHandler<T1, T2> c1, EventHandler c2)
    {
        c1.onTrigger += c2;
		c1.subscribers.Add (c2);
        return c1;
    }

    public static UEventHandler<T1, T2> operator -(UEventHandler<T1, T2> c1, EventHandler c2)
    {
        c1.onTrigger -= c2;
		c1.subscribers.Remove (c2);
        return c1;
    }

	public static bool operator != (UEventHandler<T1, T2> c1, EventHandler c2)
	{
		if (ReferenceEquals(c1.onTrigger, null))
			return !ReferenceEquals(c2, null);
		else
			return !c1.onTrigger.Equals(c2);
	}

	public static bool operator == (UEventHandler<T1, T2> c1, EventHandler c2)
	{
		if (ReferenceEquals(c1.onTrigger, null))
			return ReferenceEquals(c2, null);
		else
			return c1.onTrigger.Equals(c2);
	}
}
