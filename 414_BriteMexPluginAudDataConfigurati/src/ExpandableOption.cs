using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Base class for options shown as expandable entries in a property grid.
    /// </summary>
    public abstract class ExpandableOption<T> : BaseOptions<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandableOption&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="defaultNotification">The default notification.</param>
        public ExpandableOption(T defaultNotification)
            : base(defaultNotification)
        {
        }

        /// <summary>
        /// Gets the title string, which is the name of the type.
        /// </summary>
        [Browsable(false)]
        public virtual string TitleString
        {
            get
            {
                // The runtime type name is used, so subclasses show their own name.
                return this.GetType().Name;
            }
        }
    }
}
