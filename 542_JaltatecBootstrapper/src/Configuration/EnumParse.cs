/*
 * Extension helpers that parse enum values from strings, XML attributes and XML elements,
 * returning a bool with a ref result, or a nullable that is null on failure. Every path ends in
 * the string overload, so the same matching rule applies everywhere. The object overload checks
 * the runtime type so that the generic Parse<T, TT> can accept any of the three sources.
 */
namespace Jaltatec.Bootstrapper.Configuration
{
    using System;
    using System.Linq;
    using System.Xml.Linq;

    public static class EnumParse
    {
        public static bool TryParse<T>(this string value, ref T result) where T : struct
        {
            // Enum.IsDefined with a string matches member names exactly, including case, so
            // "textbox" fails where "TextBox" succeeds. Null becomes "_", which fails unless T has
            // a member with that name.
            if (Enum.IsDefined(typeof(T), value ?? "_"))
            {
                result = (T)Enum.Parse(typeof(T), value ?? "_");
                return true;
            }
            return false;
        }

        public static bool TryParse<T>(this XAttribute attribute, ref T result) where T : struct
        {
            return TryParse(attribute?.Value, ref result);
        }

        public static bool TryParse<T>(this XElement element, ref T result) where T : struct
        {
            // The attribute read is the one named after the enum type, e.g. for EditorType it
            // reads the element's "EditorType" attribute.
            return element.Attribute(typeof(T).Name).TryParse(ref result) == true;
        }

        public static T? Parse<T>(this string from) where T : struct
        {
            T result = new T();

            return TryParse(from, ref result) == true ? result : (T?)null;
        }

        public static T? Parse<T, TT>(this TT from) where T : struct
        {
            T result = new T();

            return TryParse((object)from, ref result) == true ?  result: (T?)null;
        }

        /// <summary>
        /// Any other runtime type returns false and leaves result unchanged.
        /// </summary>
        static bool TryParse<T>(object val, ref T result) where T : struct
        {
            if (val is string)
            {
                return TryParse((string)val, ref result);
            }
            else if (val is XAttribute)
            {
                return TryParse((XAttribute)val, ref result);
            }
            else if (val is XElement)
            {
                return TryParse((XElement)val, ref result);
            }

            return false;
        }
    }
}
