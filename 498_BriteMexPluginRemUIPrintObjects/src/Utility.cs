using System;

namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
    /// <summary>Reads the attributes the report template gives a print object.</summary>
    public static class Utility
    {
        /// <summary>Parsing ignores case; a bad name throws ArgumentException.</summary>
        public static T GetEnum<T>(string name)
        {
            return (T)Enum.Parse(typeof(T), name, true);
        }

        /// <summary>The value of the first row named so (case-sensitive), else an empty string.</summary>
        public static string GetAttribute(string name, string[,] attributes)
        {
            if (attributes != null)
                for (int ix = 0; ix < attributes.GetLength(0); ix++)
                {
                    if (attributes[ix, 0] == name)
                    {
                        return attributes[ix, 1];
                    }
                }
            return String.Empty;
        }
    }
}
