using System;
using System.Collections.Generic;

/// <summary>
/// Dictionary that the inspector can fill; subclass it with concrete types to serialize it.
/// </summary>
[Serializable]
public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue>
{
}
