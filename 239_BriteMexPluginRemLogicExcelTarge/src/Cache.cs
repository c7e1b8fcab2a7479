using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Rem.Logic.ExcelTargetRule
{
    /// <summary>
    /// Class that holds a cache of the output from excel a rule computation.
    /// </summary>
    internal class Cache
    {
        /// <summary>
        /// The element definitions from the Excel sheet.
        /// </summary>
        private ExcelElementDefinitions elementDefinitions;

        /// <summary>
        /// Method that gets a value that represents UNDEFINED or "X" in various contexts.
        /// </summary>
        private Func<int> getUndefined;

        /// <summary>
        /// The internal cache.
        /// </summary>
        private Dictionary<ArrayId, CacheElement> innerCache = new Dictionary<ArrayId, CacheElement>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Cache"/> class.
        /// </summary>
        /// <param name="elementDefinitions">The element definitions from the Excel sheet.</param>
        /// <param name="getUndefined">The method to get undefined.</param>
        internal Cache(ExcelElementDefinitions elementDefinitions, Func<int> getUndefined)
        {
            this.elementDefinitions = elementDefinitions;
            this.getUndefined = getUndefined;
        }

        /// <summary>
        /// Method that writes a value to the cache by providing the RuleElement.
        /// </summary>
        /// <param name="ruleElement">Defines the element for which the value should be written.</param>
        /// <param name="value">The value that should be written to the cache.</param>
        internal void WriteElement(RuleElement ruleElement, object value)
        {
            // Only elements listed in the definitions can be written; anything else is rejected
            // before the type check.
            if (!elementDefinitions.ContainsKey(ruleElement))
            {
                throw new ArgumentOutOfRangeException("element", "The specified element is not supported");
            }

            ExcelElementDefinition elementDefinition = elementDefinitions[ruleElement];
            // The value's runtime type must match the defined type exactly, so a subtype or a
            // boxed int for a double element is rejected. A null value throws here before any
            // other check.
            if (elementDefinition.Type != value.GetType())
            {
                throw new ArgumentOutOfRangeException("value", string.Format("The value is of type {0}. The expected type is {1}", value.GetType(), elementDefinition.Type));
            }

            if (elementDefinition.CellAccess != CellAccess.Input)
            {
                throw new InvalidOperationException(string.Format("The element {0} is not writable", ruleElement));
            }

            // For an array element the value must enumerate exactly ArrayCount items, so an
            // element with count 3 rejects a list of 2 or 4.
            if (elementDefinition.ArrayCount > 1)
            {
                if (!(value is System.Collections.IEnumerable))
                {
                    throw new ArgumentException("Element is an array element. Value must inherit IEnumerable");
                }

                int valueCount = ((System.Collections.IEnumerable)value).Cast<object>().Count();
                if (valueCount != elementDefinition.ArrayCount)
                {
                    throw new ArgumentOutOfRangeException("Value", string.Format("The array contains {0} elements, {1} elements was expected", valueCount, elementDefinition.ArrayCount));
                }
            }

            // The array itself must also be an input array, not only the element.
            var arrayDefinition = elementDefinitions.ArrayDefinition[elementDefinition.ArrayId];

            if (arrayDefinition.CellAccess != CellAccess.Input)
            {
                throw new InvalidOperationException(string.Format("This array is not writable. The element element {0} or the array {1} is not defined correctly", ruleElement, elementDefinition.ArrayId));
            }

            CacheElement cacheElement = GetCacheElement(elementDefinition.ArrayId);
            // Offsets are relative to the array start: an element at column 5 in an array starting
            // at column 3 lands at cache column 2.
            int cacheColumn = elementDefinition.Column - arrayDefinition.StartColumn;
            int cacheRow = elementDefinition.Row - arrayDefinition.StartRow;
            // A vertical element spans one column and ArrayCount rows; a horizontal one spans
            // ArrayCount columns and one row.
            int columnCount = elementDefinition.ArrayOrientation == Orientation.Vertical ? 1 : elementDefinition.ArrayCount;
            int rowCount = elementDefinition.ArrayOrientation == Orientation.Horizontal ? 1 : elementDefinition.ArrayCount;
            if (cacheColumn < 0)
            {
                throw new InvalidOperationException("Start column is defined outside its array");
            }

            if (cacheRow < 0)
            {
                throw new InvalidOperationException("Start row is defined outside its array");
            }

            // The bounds checks run before any cell is written, so a failing write leaves the
            // cache unchanged.
            if (cacheRow + rowCount > cacheElement.Value.GetLength(0))
            {
                throw new InvalidOperationException("end row is defined outside its array");
            }

            if (cacheColumn + columnCount > cacheElement.Value.GetLength(1))
            {
                throw new InvalidOperationException("end column is defined outside its array");
            }

            // ArrayCount 0 or 1 is written as a single value without enumerating it.
            if (columnCount <= 1 && rowCount <= 1)
            {
                // The old value must be compared before it is overwritten, otherwise a change
                // would never mark the array stale.
                UpdateIsSynchronized(cacheElement, cacheColumn, cacheRow, value);
                cacheElement.Value[cacheRow, cacheColumn] = value;
            }
            else
            {
                int colIncrement = 0;
                int rowIncrement = 0;
                if (columnCount > 1)
                {
                    colIncrement = 1;
                }
                else
                {
                    rowIncrement = 1;
                }

                // Items are laid out along the orientation, one cell per item, starting at the
                // element's own cell.
                foreach (object item in (System.Collections.IEnumerable)value)
                {
                    UpdateIsSynchronized(cacheElement, cacheColumn, cacheRow, item);
                    cacheElement.Value[cacheRow, cacheColumn] = item;
                    cacheColumn += colIncrement;
                    cacheRow += rowIncrement;
                }
            }
        } // WriteElement()

        /// <summary>
        /// Updates the synchronized flag.
        /// </summary>
        /// <param name="cacheElement">The cache element that should be examined</param>
        /// <param name="cacheColumn">The column in the cache element.</param>
        /// <param name="cacheRow">The row in the cache element.</param>
        /// <param name="item">The item to check against.</param>
        private static void UpdateIsSynchronized(CacheElement cacheElement, int cacheColumn, int cacheRow, object item)
        {
            // Only a changed value clears the flag; writing the same value again keeps the array
            // synchronized. Null against null counts as unchanged.
            if (cacheElement.Value[cacheRow, cacheColumn] != null)
            {
                if (!cacheElement.Value[cacheRow, cacheColumn].Equals(item))
                {
                    cacheElement.IsSynchronized = false;
                }
            }
            else
            {
                if (item != null)
                {
                    cacheElement.IsSynchronized = false;
                }
            }
        }

        /// <summary>
        /// Gets the whole unsynchronized cache element.
        /// </summary>
        /// <param name="arrayId">The Id of the array that should be fetched if it is unsynchronized.</param>
        /// <returns>The unsynchronized element.</returns>
        internal object[,] GetUnsynchronizedCacheElement(ArrayId arrayId)
        {
            CacheElement cacheElement = GetCacheElement(arrayId);
            // A null return means the array needs no transfer; callers get the live cache array,
            // not a copy.
            if (cacheElement.IsSynchronized)
            {
                return null;
            }
            else
            {
                return cacheElement.Value;
            }
        }

        /// <summary>
        /// Sets the cache element,
        /// </summary>
        /// <param name="arrayId">The Id of the array to set synchronized.</param>
        internal void SetElementSynchronized(ArrayId arrayId)
        {
            CacheElement cacheElement = GetCacheElement(arrayId);
            cacheElement.IsSynchronized = true;
        }

        /// <summary>
        /// Event that is fired when synchronization is required.
        /// </summary>
        internal event EventHandler<SynchronizationEventArgs> SynchronizationRequired;

        /// <summary>
        /// Method that reads an element value of type T from the cache defined by the <paramref name="ruleElement"/>.
        /// </summary>
        /// <typeparam name="T">The requested type. The type must be supported by <see cref="ConvertValue{T}(object)"/>.</typeparam>
        /// <param name="ruleElement">Identifies the excel element that contains the value.</param>
        /// <returns>The readed value of type T.</returns>
        internal T ReadElement<T>(RuleElement ruleElement)
        {
            // Reading uses the same validation as writing, but allows only Output and OutputStatic
            // elements.
            if (!elementDefinitions.ContainsKey(ruleElement))
            {
                throw new ArgumentOutOfRangeException("element", "The specified element is not supported");
            }

            ExcelElementDefinition elementDefinition = elementDefinitions[ruleElement];
            // T must equal the defined type, so reading an int element as double throws.
            if (elementDefinition.Type != typeof(T))
            {
                throw new ArgumentOutOfRangeException("value", string.Format("The value is of type {0}. The expected type is {1}", typeof(T), elementDefinition.Type));
            }

            if (!(elementDefinition.CellAccess == CellAccess.Output || elementDefinition.CellAccess == CellAccess.OutputStatic))
            {
                throw new InvalidOperationException(string.Format("The element {0} is not readable", ruleElement));
            }

            var arrayDefinition = elementDefinitions.ArrayDefinition[elementDefinition.ArrayId];

            if (!(elementDefinition.CellAccess == CellAccess.Output || elementDefinition.CellAccess == CellAccess.OutputStatic))
            {
                throw new InvalidOperationException(string.Format("This array is not writable. The element element {0} or the array {1} is not defined correctly", ruleElement, elementDefinition.ArrayId));
            }

            CacheElement cacheElement = GetCacheElement(elementDefinition.ArrayId);

            // Handlers get a chance to refresh the array through RefreshCacheElement; if none
            // does, the read fails below rather than returning stale data.
            if (!cacheElement.IsSynchronized && SynchronizationRequired != null)
            {
                SynchronizationRequired(this, new SynchronizationEventArgs(elementDefinition.ArrayId));
            }

            if (!cacheElement.IsSynchronized)
            {
                throw new InvalidOperationException(string.Format("Cache element with Id: {0} is not synchronized", elementDefinition.ArrayId));
            }

            int cacheColumn = elementDefinition.Column - arrayDefinition.StartColumn;
            int cacheRow = elementDefinition.Row - arrayDefinition.StartRow;
            int columnCount = elementDefinition.ArrayOrientation == Orientation.Vertical ? 1 : elementDefinition.ArrayCount;
            int rowCount = elementDefinition.ArrayOrientation == Orientation.Horizontal ? 1 : elementDefinition.ArrayCount;
            if (cacheColumn < 0)
            {
                throw new InvalidOperationException("Start column is defined outside its array");
            }

            if (cacheRow < 0)
            {
                throw new InvalidOperationException("Start row is defined outside its array");
            }

            if (cacheRow + rowCount > cacheElement.Value.GetLength(0))
            {
                throw new InvalidOperationException("end row is defined outside its array");
            }

            if (cacheColumn + columnCount > cacheElement.Value.GetLength(1))
            {
                throw new InvalidOperationException("end column is defined outside its array");
            }

            if (columnCount <= 1 && rowCount <= 1)
            {
                // Reads use an offset of one in both dimensions, unlike writes. This matches a
                // refreshed array whose lower bounds start at 1, so row 0 and column 0 of the
                // computed offset map to index [1,1].
                return ConvertValue<T>(cacheElement.Value[cacheRow + 1, cacheColumn + 1]);
            }
            else
            {
                // T needs a public parameterless constructor and must implement IModify; its
                // TypeElement decides each item's converted type.
                T result = Activator.CreateInstance<T>();
                if (!(result is ExternalTargetRule.IModify))
                {
                    throw new ArgumentException("Element is an array element. Type must implement IModify");
                }

                ExternalTargetRule.IModify resultCollection = (ExternalTargetRule.IModify)result;
                resultCollection.Clear();
                // Rows are walked outermost, so a vertical element yields items top to bottom and
                // a horizontal one left to right.
                for (int row = cacheRow; row < rowCount + cacheRow; row++)
                {
                    for (int col = cacheColumn; col < columnCount + cacheColumn; col++)
                    {
                        resultCollection.Add(
                            ConvertValue<object>(cacheElement.Value[row + 1, col + 1], resultCollection.TypeElement));
                    }
                }

                return result;
            }
        } // ReadElement<T>()

        /// <summary>
        /// Refreshed the cache element.
        /// </summary>
        /// <param name="arrayId">the Id of the element to be refreshed.</param>
        /// <param name="value">The value to refresh the element with.</param>
        internal void RefreshCacheElement(ArrayId arrayId, object[,] value)
        {
            CacheElement cacheElement = GetCacheElement(arrayId);
            // The supplied array replaces the cached one by reference and marks it synchronized.
            cacheElement.Value = value;
            cacheElement.IsSynchronized = true;
        }

        /// <summary>
        /// Sets a cache element unsynchronized.
        /// </summary>
        /// <param name="arrayId">The Id fo the cache element.</param>
        internal void SetElementUnsynchronized(ArrayId arrayId)
        {
            CacheElement cacheElement = GetCacheElement(arrayId);
            cacheElement.IsSynchronized = false;
        }

        /// <summary>
        /// Method that converts an object to type T.
        /// </summary>
        /// <typeparam name="T">The type to convert to. The type must be convertible for the method to succeed. The conversion considers possible
        /// differences in loosly typed Excel sheets the allow the type of the returned object to vary.</typeparam>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        private T ConvertValue<T>(object value)
        {
            return ConvertValue<T>(value, default(T));
        }

        /// <summary>
        /// Method that converts an object to the type of typeSpecifier.
        /// </summary>
        /// <typeparam name="T">The type to convert to. The type must be convertible for the method to succeed. The conversion considers possible
        /// differences in loosly typed Excel sheets the allow the type of the returned object to vary.</typeparam>
        /// <param name="value">The value to convert.</param>
        /// <param name="typeSpecifier">An instance of type T that is required if T is object.</param>
        /// <returns>The converted value.</returns>
        private T ConvertValue<T>(object value, T typeSpecifier)
        {
            // For T of object, the runtime type of the specifier picks the conversion; a null
            // specifier falls back to typeof(T).
            Type type = typeSpecifier != null ? typeSpecifier.GetType() : typeof(T);
            if (type == typeof(bool))
            {
                return (T)ConvertObjectToBool(value);
            }

            if (type == typeof(int))
            {
                return (T)ConvertObjectToInt(value);
            }

            if (type == typeof(double))
            {
                return (T)ConvertObjectToDouble(value);
            }

            if (type == typeof(string))
            {
                return (T)ConvertObjectToString(value);
            }

            // A null value reaching this point throws a NullReferenceException instead, since
            // GetType is called on it.
            throw new NotSupportedException(
                string.Format("The value of type {0} is not supported", value.GetType()));
        }

        /// <summary>
        /// Converts an object to string.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        private object ConvertObjectToString(object value)
        {
            if (value == null)
            {
                // Empty cells read as the text "undefined" rather than null.
                return "undefined";
            }

            if (value is double)
            {
                return value.ToString();
            }

            if (value is int)
            {
                return value.ToString();
            }

            if (value is bool)
            {
                // Booleans become "1" or "0", matching the numeric conversions of true and false.
                return (bool)value ? "1" : "0";
            }

            if (value is string)
            {
                return value;
            }

            throw new NotSupportedException(
                string.Format("The value of type {0} is not supported", value.GetType()));
        }

        /// <summary>
        /// Converts an object to double.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        private object ConvertObjectToDouble(object value)
        {
            if (value == null)
            {
                // Empty cells become the undefined marker supplied at construction, converted to
                // double.
                return (double)getUndefined();
            }

            if (value is double)
            {
                return value;
            }

            if (value is int)
            {
                return (double)(int)value;
            }

            if (value is bool)
            {
                return (bool)value ? 1.0 : 0.0;
            }

            if (value is string)
            {
                // Parsing uses the current culture, so the decimal separator depends on the
                // machine's settings.
                return double.Parse((string)value);
            }

            throw new NotSupportedException(
                string.Format("The value of type {0} is not supported", value.GetType()));
        }

        /// <summary>
        /// Converts an object to an int.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        private object ConvertObjectToInt(object value)
        {
            if (value == null)
            {
                return getUndefined();
            }

            if (value is double)
            {
                // The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
                return (int)(double)value;
            }

            if (value is int)
            {
                return value;
            }

            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }

            if (value is string)
            {
                return int.Parse((string)value);
            }

            throw new NotSupportedException(
                string.Format("The value of type {0} is not supported", value.GetType()));
        }

        /// <summary>
        /// Converts an object to a bool.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        private object ConvertObjectToBool(object value)
        {
            if (value == null)
            {
                return false;
            }

            if (value is double)
            {
                return ConvertToBool((double)value);
            }

            if (value is int)
            {
                return (int)value == 0 ? false : true;
            }

            if (value is bool)
            {
                return value;
            }

            if (value is string)
            {
                return bool.Parse((string)value);
            }

            throw new NotSupportedException(
                string.Format("The value of type {0} is not supported", value.GetType()));
        }

        /// <summary>
        /// Converts a double to bool.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        private bool ConvertToBool(double value)
        {
            // Only values above 0.99 count as true, so 0.995 and 1.0 are true while 0.5 and
            // negative values are false.
            if (value > 0.99)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method that gets an array element by id.
        /// </summary>
        /// <param name="arrayId">The id of the array.</param>
        /// <returns>The array element.</returns>
        private CacheElement GetCacheElement(ArrayId arrayId)
        {
            // Arrays are created lazily and empty, sized from their array definition, and start
            // unsynchronized.
            if (!innerCache.ContainsKey(arrayId))
            {
                var arrayDefinition = elementDefinitions.ArrayDefinition[arrayId];
                innerCache[arrayId] = new CacheElement()
                {
                    Value = new object[arrayDefinition.RowCount, arrayDefinition.ColumnCount]
                };
            }

            return innerCache[arrayId];
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        internal void Clear()
        {
            // Clearing drops every array, so the next access recreates them empty and
            // unsynchronized.
            innerCache = new Dictionary<ArrayId, CacheElement>();
        }

        /// <summary>
        /// Class that defines the cache element. The element contains a 2D matrix for data and a bool that indicates whether the
        /// cached data are consistent with the data in the model.
        /// </summary>
        internal class CacheElement
        {
            /// <summary>
            /// Gets or sets a value indicating whether the cache element is synchronized with the model.
            /// </summary>
            internal bool IsSynchronized { get; set; }

            /// <summary>
            /// Gets or sets the cached data.
            /// </summary>
            internal object[,] Value { get; set; }
        } // CacheElement

        /// <summary>
        /// Event arguments for the synchronization event.
        /// </summary>
        internal class SynchronizationEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="SynchronizationEventArgs"/> class.
            /// </summary>
            /// <param name="value">The value to refresh.</param>
            internal SynchronizationEventArgs(ArrayId value)
            {
                Value = value;
            }

            /// <summary>
            /// Gets or sets the value to refresh.
            /// </summary>
            internal ArrayId Value { get; private set; }
        } // SynchronizationEventArgs
    } // Cache
}
