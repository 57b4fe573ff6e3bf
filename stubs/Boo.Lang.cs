// Stand-in for the Boo runtime (Boo.Lang) that UnityScript-converted scripts reference: only the
// members this game calls. Not the Boo library.
using System.Collections;

namespace Boo.Lang
{
    /// <summary>Boo's hash literal type: a plain Hashtable.</summary>
    public class Hash : Hashtable
    {
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Boo truth: null, false and numeric zero are false; anything else is true.</summary>
        public static bool ToBool(object value)
        {
            if (value == null) return false;
            if (value is bool) return (bool)value;
            if (value is System.IConvertible && !(value is string)) return System.Convert.ToDouble(value) != 0;
            return true;
        }
    }
}
