namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Base class for all singleton configuration types, supports read and write strong type syntax.
    /// </summary>
    public abstract class BaseOptionsSingleton<A, T> : BaseOptions<A> where T : class, IInitializeable, new()
    {
        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <returns>A copy of the current object</returns>
        public override object Clone()
        {
            // The copy is created through T's constructor and filled by Initialize.
            var copy = new T();
            copy.Initialize(this);
            return copy;
        }

        #region Singleton

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseOptionsSingleton&lt;A, T&gt;"/> class.
        /// </summary>
        /// <param name="a">The a.</param>
        public BaseOptionsSingleton(A a)
            : base(a)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseOptionsSingleton&lt;A, T&gt;"/> class.
        /// </summary>
        public BaseOptionsSingleton()
            : base(default(A))
        {
        }

        /// <summary>
        /// The lazy creation below has no locking, so concurrent first access can create more than
        /// one instance.
        /// </summary>
        private static T instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
            set
            {
                // The first assignment or a null replaces the reference; after that, values are
                // copied into the existing instance, so references held elsewhere see the new
                // values.
                if (BaseOptionsSingleton<A, T>.instance == null || value == null) {
                    BaseOptionsSingleton<A, T>.instance = value;
                }
                else
                {
                    BaseOptionsSingleton<A, T>.instance.Initialize(value);
                }
            }
        }

        /// <summary>
        /// Lets callers check for the singleton without making Instance create it.
        /// </summary>
        public static bool IsInstantiated
        {
            get
            {
                return instance != null;
            }
        }
        #endregion
    }
}
