namespace IxbeVel.Immittance.Utility
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Class for generic compare. The compare function
    /// recursively compares all properties recursively.
    /// Properties that are slow or that generate a stack
    /// overflow can be added to a special accept function.
    /// </summary>
    public class GenericCompare
    {
        /// <summary>
        /// Unique ID used in logging.
        /// </summary>
        private static int _uniqueIdCounter;

        /// <summary>
        /// Function that compares all properties in two objects. Throws exception
        /// if deep recursion. Default is not to throw.
        /// </summary>
        /// <param name="a">Expected value.</param>
        /// <param name="b">Actual value.</param>
        /// <param name="failOnDeepRecursion">Fail on deep recursion.</param>
        /// <returns><code>True</code> if two objects are equal.</returns>
        public static bool Compare(object a, object b, bool failOnDeepRecursion = false)
        {
            return Compare(a, b, 0, 0, failOnDeepRecursion);
        }

        /// <summary>
        /// Function that compares all properties in two objects. Throws exception
        /// if deep recursion. Default is not to throw.
        /// </summary>
        /// <param name="a">Expected value.</param>
        /// <param name="b">Actual value.</param>
        /// <param name="level">Level.</param>
        /// <param name="uniqueId">Unique Id.</param>
        /// <param name="failOnDeepRecursion">Fail on deep recursion.</param>
        /// <returns><code>True</code> if two objects are equal.</returns>
        public static bool Compare(object a, object b, int level, int uniqueId, bool failOnDeepRecursion = false)
        {
            // Non-short-circuit '&', but both operands are plain bools so the result matches '&&'.
            // Depth 20 is the limit; when not failing, recursion is unbounded.
            if (level >= 20 & failOnDeepRecursion)
            {
                throw new Exception("Deep recursion in generic compare");
            }

            // If both are null we assume they are equal, beware
            if (a == null && b == null)
            {
                WriteLine(string.Format("TTT Level = {0}, uniqueId = {1}. Two Nulls.", level, uniqueId));
                return true;
            }

            // Only one is null
            if (a == null || b == null)
            {
                Type typeA;
                if (a == null)
                {
                    // Only one side is null here, so the type name comes from whichever side is
                    // non-null.
                    typeA = b.GetType();
                }
                else
                {
                    typeA = a.GetType();
                }

                WriteLine(string.Format(
                    "FFF Level={0}, uniqueId={1}. Compare failed (1). Type: {2}, Expected: {3}, but was: {4}",
                    level,
                    uniqueId,
                    typeA.Name,
                    a,
                    b));
                return false;
            }

            // Get type of a
            Type objectType = a.GetType();

            // Log object comparison at level X, uniqueId Y.
            WriteLine("*** Level=" + level + ", uniqueId=" + uniqueId + ". Compare " + objectType.Name + ": " + a + " ***");

            // If the object implements IComparable we have reached a leaf object
            if (a is IComparable)
            {
                // Test if they are equal using the implicit IComparable compare
                if (!a.Equals(b))
                {
                    // Every IComparable, including strings and numbers, is a leaf compared with
                    // Equals; its properties are never visited.
                    WriteLine(string.Format(
                        "FFF Level={0}, uniqueId={1}. Compare failed (2). Type: {2}, Expected: {3}, but was: {4}",
                        level,
                        uniqueId,
                        objectType.Name,
                        a,
                        b));
                    return false;
                }

                return true;
            }

            // Check if we should skip iterating into this object
            if (AcceptWithoutRecursion(objectType.FullName))
            {
                // Listed types count as equal without looking inside them.
                return true;
            }

            // Get all instance properties
            PropertyInfo[] properties = objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public);

            // Loop through all the (leaf) properties and compare their values
            foreach (PropertyInfo pi in properties)
            {
                // Check if we should skip this property
                if (AcceptWithoutRecursion(pi))
                {
                    continue;
                }

                // Get property value of first object. Take care of indexed getters
                var indexedParams = pi.GetGetMethod().GetParameters();

                // Variable to count to and also obtain list length
                int count = 1;

                // If we have an indexed getter we take the item count from the
                // first property named "Length" or "Count" by calling its getter.
                if (indexedParams.Length == 1)
                {
                    // The count comes from the first "Length" or "Count" property of the object
                    // being compared, read from a only; b is indexed with the same count.
                    for (int i = 0; i < properties.Length; i++)
                    {
                        if (properties[i].Name == "Length" || properties[i].Name == "Count")
                        {
                            count = (int)properties[i].GetValue(a, null);
                            break;
                        }
                    }
                }
                else if (indexedParams.Length > 1)
                {
                    throw new Exception("Only properties with 1 param are implemented");
                }

                // Non-indexed properties run once (count 1) with null arguments; indexed ones run
                // once per index.
                for (int index = 0; index < count; index++)
                {
                    try
                    {
                        // Try catch due to some properties breaking on some OS (PhysicalPath).
                        var parms = indexedParams.Length == 0 ? null : new object[] { index };

                        object valA = pi.GetValue(a, parms);
                        // Exceptions from either getter, including a b shorter than a, are caught
                        // below and make the whole compare false.
                        object valB = pi.GetValue(b, parms);

                        // Only non-null expected values are compared recursively
                        if (valA != null)
                        {
                            // Recursive call compare.
                            _uniqueIdCounter++;
                            // The counter is static and never reset, so ids keep growing across
                            // calls and are not thread safe.
                            WriteLine(string.Format(
                                "Level={0}, uniqueId={1}. Recursive call. New level={2}, new uniqueId={3}",
                                level,
                                uniqueId,
                                level + 1,
                                _uniqueIdCounter));

                            // A null value on a is not compared, so a non-null value on b for that
                            // property is accepted.
                            if (!Compare(valA, valB, level + 1, _uniqueIdCounter, failOnDeepRecursion))
                            {
                                WriteLine(string.Format(
                                    "FFF Level={0}, uniqueId={1}. Compare failed (3). Type: " + objectType.Name + ", Property: " + pi.Name,
                                    level,
                                    uniqueId));
                                return false;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        WriteLine(e.ToString());
                        // Any exception ends the compare as not equal instead of being rethrown.
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes a line to the console.
        /// </summary>
        /// <param name="message">Message.</param>
        private static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Accept without recursion test.
        /// </summary>
        /// <param name="typeName">Typename.</param>
        /// <returns>Indication that we can accept a datatype without recursing.</returns>
        private static bool AcceptWithoutRecursion(string typeName)
        {
            // Matched on the full type name string, so these types need no assembly reference.
            switch (typeName)
            {
                // Breaks when used with WPF graphics property
                case "System.Windows.Markup.XmlLanguage":
                case "System.Windows.Media.Matrix":

                // Complex types not implemented cause crashes
                case "System.Windows.Media.MatrixTransform":
                case "System.Reflection.RuntimeModule":
                case "System.Reflection.RuntimeAssembly":

                // Causes stack overflow on recursion
                case "System.RuntimeType":

                // Somehow not yet adapted to the WPF 3.0 release
                case "System.Windows.Threading.Dispatcher":
                    // Every case above falls through here and counts as equal without recursion.
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Accept without recursion test.
        /// </summary>
        /// <param name="pi">Property info.</param>
        /// <returns>Indication that we can accept a datatype without recursing.</returns>
        private static bool AcceptWithoutRecursion(PropertyInfo pi)
        {
            // Matches the declaring type by short name only, so any type named "TextBlock" or
            // "SortedList`2" is skipped.
            return pi.Name == "SyncRoot" || pi.DeclaringType.Name == "SortedList`2" || pi.DeclaringType.Name == "TextBlock"
                || (pi.Name == "Empty" && pi.PropertyType.FullName == "System.Windows.Size");
        }
    }
}
