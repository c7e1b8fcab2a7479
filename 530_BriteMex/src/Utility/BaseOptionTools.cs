using System;
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;

namespace BriteMex.Utility
{
    /// <summary>
    /// Copying and comparing of option objects property by property, for option classes that do
    /// not derive from BaseOptions.
    /// </summary>
    public static class BaseOptionTools
    {
        /// <summary>
        /// Copies the properties as BaseOptions.CopyElements does.
        /// </summary>
        public static void CopyElements(object output, object input, Type type, bool ignoreXmlIgnore)
        {
            BaseOptions<object>.CopyElements(output, input, type, ignoreXmlIgnore);
        }

        /// <summary>
        /// True when other is of the same type and every property that CopyElements copies has
        /// an equal value (collections element by element).
        /// </summary>
        public static bool CompareElements(object element, object other, Type type, bool ignoreXmlIgnore)
        {
            if (other == null || other.GetType() != element.GetType())
                return false;
            foreach (PropertyInfo pi in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!pi.CanRead || !pi.CanWrite || pi.GetIndexParameters().Length > 0)
                    continue;
                if (!ignoreXmlIgnore && pi.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length > 0)
                    continue;
                if (!ValuesEqual(pi.GetValue(element, null), pi.GetValue(other, null)))
                    return false;
            }
            return true;
        }

        private static bool ValuesEqual(object a, object b)
        {
            if (a == null || b == null)
                return a == null && b == null;
            if (a is IEnumerable && b is IEnumerable && !(a is string))
            {
                IEnumerator ea = ((IEnumerable)a).GetEnumerator();
                IEnumerator eb = ((IEnumerable)b).GetEnumerator();
                while (true)
                {
                    bool moreA = ea.MoveNext();
                    if (moreA != eb.MoveNext())
                        return false;
                    if (!moreA)
                        return true;
                    if (!ValuesEqual(ea.Current, eb.Current))
                        return false;
                }
            }
            return a.Equals(b);
        }
    }
}
