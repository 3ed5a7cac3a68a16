using System;
using System.Collections.Generic;

/// <summary>
/// Dictionary base for concrete, non-generic subclasses that can be marked serializable.
/// </summary>
[Serializable]
public class UDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
