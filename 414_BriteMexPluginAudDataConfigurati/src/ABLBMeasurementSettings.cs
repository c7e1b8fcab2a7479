/*
 * Settings for the ABLB test, which own a single ABLBChannel and expose it both as a property and
 * as the interface's Channel1.
 */
using BriteMex.Utility;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Settings for the ABLB test.
	/// </summary>
	public class	ABLBMeasurementSettings	: BaseOptionsSingleton<AudNotificationID, ABLBMeasurementSettings>, IABLBMeasurementSettings

	{
		#region Fields
		
		private ABLBChannel ablbChannel = new ABLBChannel ();

		#endregion

		#region Construction

		public	ABLBMeasurementSettings	() : base (0)
		{
			// Forwards the channel's OptionsChanged events to this object's handler, for as long
			// as this same channel instance is kept.
			ablbChannel.OptionsChanged += this.HandleOptionsChanged;
		}

		#endregion

		#region IABLBMeasurementSettings

		[PropertyVisibleAttribute(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[GlobalizedPropertyAttribute ("Channel1_2", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public	ABLBChannel ABLBChannel
		{
			get { return ablbChannel; }
			// Copies the assigned channel into the existing instance through Initialize instead of
			// replacing the reference. This keeps the constructor's subscription attached.
			set { this.ablbChannel.Initialize (value); }
		}

		ISpecialTestChannelSettings IABLBMeasurementSettings.Channel1 => this.ABLBChannel;

		#endregion
	}	
}
