#region Using Directives

using System;

using BriteMex.Utility;

#endregion

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    /// <summary>
    /// The <see cref="BaseOptions"/> class is the base class for all options configured by the user, and gives
    /// them the ability to backup settings (in case the user cancels out without saving the options), and to clone
    /// the entire <see cref="BaseOptions"/> instance, for use in applying the properties to other instances
    /// of the class.
    /// </summary>
    public abstract class BaseOptions : GlobalizedObject, ICloneable
    {
        #region ICloneable Members

        public abstract object Clone();

        #endregion

        public event EventHandler OptionsChanged;

        #region Protected Helpers

        /// <summary>
        /// Sets a destination property to a source and raises the OptionsChanged notification if the destination
        /// is changed by the source.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="destination"></param>
        /// <param name="source"></param>
        /// 
        protected bool SetAndNotify<T>(ref T destination, T source)
        {
            // Compared before the copy, because afterwards destination always equals source.
            // object.Equals treats two nulls as equal, so assigning null over null raises nothing.
            bool changed = !object.Equals(destination, source);

            // Do the copy
            destination = source;

            // if we have changed the destination, notify
            if (changed)
            {
                // Listeners are called only after the field already holds the new value.
                Notify();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raise the OptionsChanged event
        /// </summary>
        protected void Notify()
        {
            // With no subscribers the event field is null, so the check is required before
            // invoking.
            if (OptionsChanged != null)
            {
                OptionsChanged(this, null);
            }
        }

        /// <summary>
        /// Checks whether a specified value is in range
        /// </summary>
        /// <param name="actual"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        protected static bool CheckRange( int actual, int min, int max )
        {
	        // Both bounds are inclusive; for example, min 0 and max 10 accept 0 and 10.
	        return actual >= min && actual <= max;
        }

        /// <summary>
        /// Throws a Range Exception because the value is not in range
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="parameter"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        protected static void ThrowRangeException(string tableName, string parameter, object value, object minValue, object maxValue)
        {
            // The format string holds no placeholders, so minValue and maxValue do not appear in
            // the message.
            string exceptionMessage = string.Format( "StringResource.MinMax", minValue, maxValue );

            // The parameter name is passed as null, so tableName, parameter and value are not part
            // of the exception.
            throw new ArgumentOutOfRangeException(null, exceptionMessage);
        }

        #endregion
    }
}
