/*
 * Marks a string property as fixed-size for ReflectString: Size characters, padded or cut, with
 * CharSet picking Unicode or another encoding, while Size 0 means a variable-length string.
 */
using System;
using System.Runtime.InteropServices;

namespace NorsaVel.BinarySerializer
{
	/// <summary>
	/// Attribute used to mark constant strings
	/// </summary>
	[AttributeUsage(AttributeTargets.Property,AllowMultiple = false)]
	[Serializable]
    public class ConstantStringAttribute : Attribute
    {
        public ConstantStringAttribute(int size, CharSet charSet)
        {
            Size = size;
            CharSet = charSet;
        }

        /// <summary>
        /// CharSet.Auto is not Unicode, so ReflectString uses Encoding.Default for Size above 0 and
        /// UTF-8 for Size 0.
        /// </summary>
        public ConstantStringAttribute(int size)
        {
            CharSet = CharSet.Auto;
            Size = size;
        }

        public CharSet CharSet { get; set; }
        public int Size { get; set; }
	}
    

}
