// Working replacement of spacepuppy's SerializableDictionaryBase: a dictionary that the engine
// stand-in's JsonUtility writes and reads back as a JSON object.
using System;
using System.Collections.Generic;

namespace com.spacepuppy.Collections
{
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
