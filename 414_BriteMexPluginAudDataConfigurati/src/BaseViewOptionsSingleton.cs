namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Base class responsible for storing either application wide
    /// singleton, or document bound settings affecting the views of AM2 type documents
    /// <para>Subclass this type to refine the usage.</para>
    /// </summary>
    public abstract class BaseViewOptionsSingleton<T> : BaseViewOptions
        where T : class, IInitializeable, new()
    {
        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <returns>A copy of the current object.</returns>
        public override object Clone()
        {
            var copy = new T();
            copy.Initialize(this);
            return copy;
        }

        #region Singleton

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static T Instance
        {
            get
            {
                // A local copy is read so the getter returns the same object it checked or
                // created.
                T backing = BaseViewOptionsSingleton<T>.instance;
                if (backing == null)
                {
                    backing = new T();
                    BaseViewOptionsSingleton<T>.instance = backing;
                }

                return backing;
            }

            set
            {
                // Same rule as the measurement singleton: reference swap only when empty or
                // clearing, otherwise copy values into the live instance.
                if (BaseViewOptionsSingleton<T>.instance == null || value == null)
                {
                    BaseViewOptionsSingleton<T>.instance = value;
                }
                else
                {
                    BaseViewOptionsSingleton<T>.instance.Initialize(value);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is instantiated.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is instantiated; otherwise, <c>false</c>.
        /// </value>
        public static bool IsInstantiated
        {
            get { return instance != null; }
        }

        /// <summary>
        /// One field for each closed generic type, so each view options class has its own
        /// singleton.
        /// </summary>
        private static T instance;
        #endregion
    }
}
