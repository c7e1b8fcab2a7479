/*
 * Holds the kernel's general view options as a singleton. Assigning a non-null instance while one
 * already exists copies its values into the existing object, so references and ViewOptionsChanged
 * subscribers stay attached. Initialize turns notifications off during the copy, because each
 * property setter calls Notify, and then raises a single ViewOptionsChanged. The SelectedTM and
 * UseSessionNotesInReports setters notify subscribers as well.
 */
namespace BriteMex.Kernel.Logic.PluginManager
{
	#region Using
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

using NorsaVel.DeepClone;
using BriteMex.Utility;
	#endregion

	/// <summary>
	/// Contains the general view options of the kernel
	/// </summary>
    public class ViewOptions : GlobalizedObject
    {
        #region Singleton
        private static ViewOptions _viewOptions;

		public static ViewOptions Instance
		{
			get 
			{ 
				return _viewOptions ?? (_viewOptions = new ViewOptions()); 
			}
			set 
			{ 
				// Example: with an instance already set, assigning a loaded object copies its
				// values via Initialize(value, true); assigning null clears the singleton so the
				// next read creates a new one.
				if (_viewOptions == null || value == null)
				{
					_viewOptions = value; 
				}
				else
				{
					_viewOptions.Initialize(value, true);
				}
			}
		}
        #endregion

        /// <summary>
        /// Starts false, so setters on a new instance raise no event until Initialize has completed
        /// once.
        /// </summary>
        private bool _allowNotify;

#region Public Methods

        /// <summary>
        /// Set this instance with values from the provided object.
        /// </summary>
		/// <param name="initialObject">An inital viewOptions object.</param>
		/// <param name="ignoreXmlIgnore">True if the Clone method should ignore XmlIgnore attributes when cloning</param>
		public virtual void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            _allowNotify = false;

            try
			{
				// initialObject must be non-null and of this type or a subclass of it. A base
				// ViewOptions passed to a subclass instance throws ArgumentException.
				if (initialObject.GetType() == this.GetType() || initialObject.GetType().IsSubclassOf(this.GetType()))
				{
					Clone.CopyElements(this, initialObject, this.GetType(), ignoreXmlIgnore);
				}
				else
				{
					throw new ArgumentException(string.Format("Initialize object must be called with an object of type {0}", this.GetType()));
				}
            }
            finally 
            {
                // Notifications are re-enabled even if the copy throws, but Notify below runs only
                // after a successful copy.
                _allowNotify = true;
            }

			Notify();
        }
#endregion

#region Events
        public event EventHandler ViewOptionsChanged;

		private void Notify()
		{
			// The event fires only when there are subscribers and notifications are enabled.
			if (ViewOptionsChanged != null && _allowNotify)
			{
				ViewOptionsChanged(this, EventArgs.Empty);
			}
		}
#endregion

        #region Public properties
        private string _selectedTm;

		/// <summary>
		/// The TMComboboxConverter attribute lets editors show this as a list of visible test
		/// modalities; the stored value is the modality's TypeName.
		/// </summary>
		[GlobalizedProperty("SelectedTM", Table = "BriteMex.Kernel.Logic.PluginManager.StringResource")]
		[TypeConverter(typeof(TMComboboxConverter))]
		public string SelectedTM
		{
			get
			{
				return _selectedTm;
			}
            set
            {
                _selectedTm = value;
                Notify();
            }
        }

        /// <summary>
        /// Starts true, matching the DefaultValue attribute.
        /// </summary>
        private bool _useSessionNotesInReports = true;

		/// <summary>
		/// XmlIgnore keeps this out of XmlSerializer output, and Browsable(false) hides it from
		/// property grids.
		/// </summary>
		[GlobalizedProperty("UseSessionNotesInReports", Table = "BriteMex.Kernel.Logic.PluginManager.StringResource")]
		[XmlIgnore]
		[DefaultValue(true)]
		[Browsable(false)]
		public bool UseSessionNotesInReports
		{
			get { return _useSessionNotesInReports; }
			set { _useSessionNotesInReports = value; Notify(); }
		}
        #endregion
    }
}
