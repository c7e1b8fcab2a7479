/*
 * Test provider that answers value lookups from the key/value table passed to GetValue,
 * advertising TestValue1 as its only supported key.
 */
using System.Collections.Generic;
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Reporting
{
    public class TestKeyValueProvider : IKeyValueProvider
    {
        IEnumerable<IAction> _data;
        public IEnumerable<IAction> Data { get { return _data; } set { _data = value; } }

        /// <summary>
        /// Scans the rows of the two-column table and returns column 1 of the first row whose
        /// column 0 equals Key, or null if none matches.
        /// </summary>
        string findKey(string[,] valueKeys, string Key)
        {
            for (var k = 0; k < valueKeys.GetLength(0); k++)
            {
                if (valueKeys[k, 0] == Key)
                {
                    return valueKeys[k, 1];
                }
            }
            return null;
        }

        public string GetValue(string[,] valueKeys)
        {
            string value = findKey(valueKeys, "Key");
            // For example, Key "TestValue2" with Index "3" yields "TestValue2_3".
            if (value == "TestValue2")
            {
                string index = findKey(valueKeys, "Index");
                value = value + "_" + index;
            }
            return value;
        }
        string[] supportedKeys = new string[] { "TestValue1" };
        public IEnumerable<string> SupportedKeys { get { return supportedKeys; } }
    }
}
