using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using BriteMex.Plugin.Rem.Data.Configuration;
using IxbeVel.MediaConfiguration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Freestyle play button data.
	/// </summary>
	[TypeConverter(typeof(BriteMex.Utility.ExpandableObjectConverter<FreeStyleButtonConfig, MeasurementSettingsNotificationID>))]
	public class FreeStylePlayButtonConfig : FreeStyleButtonConfig, IButtonConfig
	{
		#region Public methods and properties.

		/// <summary>
		/// Constructor.
		/// </summary>
		public FreeStylePlayButtonConfig()
			: base ()
		{
		}


		/// <summary>
		/// Main constructor.
		/// </summary>
		/// <param name="mainTitle">Title of the button.</param>
		/// <param name="index">Position of the button.</param>
		/// <param name="mpoConfig">Mpo configuration.</param>
		public FreeStylePlayButtonConfig(string mainTitle, int index, MpoConfig mpoConfig)
			: base (mainTitle, index, mpoConfig)
		{
		}

		/// <summary>
		/// Title visible to user which can be customized by user.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override string Title
		{
			get
			{
				// Uses the field directly and is not serialized, so the title is not stored with
				// the configuration.
				return title;
			}
			set
			{
				title = value;
			}
		}

		/// <summary>
		/// Save flags
		/// </summary>
		public override ButtonSaveFlags SaveFlags
		{
			get
			{
				// This play button never saves measurements.
				return ButtonSaveFlags.SaveNothing;
			}
		}

		/// <summary>
		/// Button function type for storage file, live or none-file handling.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[TypeConverter(typeof(FreeStylePlayButtonFunctionTypeConverter))]
		public override ButtonFunction ButtonFunction
		{
			set
			{
				// Only SnapShot is rejected; every other function is passed to the base.
				if (value == ButtonFunction.SnapShot)
				{
					ThrowRangeException("ButtonFunction", value, new[] {
						ButtonFunction.File, ButtonFunction.AudioCD,
						ButtonFunction.Live, ButtonFunction.Record, ButtonFunction.MPO });
				}

				base.ButtonFunction = value;
			}
			get
			{
				return base.ButtonFunction;
			}
		}

		/// <summary>
		/// Makes a clone.
		/// </summary>
		/// <returns>The cloned object.</returns>
		public override object Clone()
		{
			FreeStylePlayButtonConfig obj = (FreeStylePlayButtonConfig)base.Clone<FreeStylePlayButtonConfig>(this);
			// The sound is cloned so the copy does not share it, which requires Sound to be
			// non-null.
			obj.Sound = (IxbeVel.MediaConfiguration.Sound)this.Sound.Clone();

			return obj;
		}
		#endregion
	}
}
