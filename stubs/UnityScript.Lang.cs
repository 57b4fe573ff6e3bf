// Stand-in for the UnityScript runtime (UnityScript.Lang) that converted scripts reference: only
// the members this game calls. Not the UnityScript library.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable, untyped Array.</summary>
    public class Array : IEnumerable
    {
        private readonly List<object> _items = new List<object>();

        public Array()
        {
        }

        public Array(System.Array items)
        {
            foreach (object item in items) _items.Add(item);
        }

        public static implicit operator Array(System.Array items) { return new Array(items); }

        public object this[int index] { get { return _items[index]; } set { _items[index] = value; } }

        public int length { get { return _items.Count; } }

        public int Push(object value)
        {
            _items.Add(value);
            return _items.Count;
        }

        public int push(object value) { return Push(value); }

        /// <summary>Removes count items from index and returns them.</summary>
        public Array splice(int index, int count)
        {
            Array removed = new Array();
            for (int i = 0; i < count && index < _items.Count; i++)
            {
                removed.Push(_items[index]);
                _items.RemoveAt(index);
            }
            return removed;
        }

        /// <summary>A typed .NET array of the items.</summary>
        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, _items.Count);
            for (int i = 0; i < _items.Count; i++) result.SetValue(_items[i], i);
            return result;
        }

        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(int value) { return value; }
        public static float parseFloat(int value) { return value; }
    }

    public static class UnityRuntimeServices
    {
        /// <summary>An enumerator that yields nothing.</summary>
        public static IEnumerator EmptyEnumerator { get { return new object[0].GetEnumerator(); } }
    }
}
