/*
 * Gives the plugin one access point to many options and settings singletons, each kept in the
 * static Instance of its own type. IPersistConfiguration reads and replaces them as plain objects,
 * while IConfiguration hands out typed, read-only interfaces. A Configuration object holds no
 * state of its own: every member reads or writes those shared statics, so any change is seen by
 * all users of the same singletons. It also decides whether the stimulus is placed to the left,
 * combining the stimulus-position option, the current test mode's routing and the
 * LookPatientInTheEye flag. It also checks whether a transducer can be used.
 */
using System;
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	public 	class
		Configuration :
			Component
	,
		System.IDisposable
	,
		IConfiguration
	,
		IPersistConfiguration
	{
		#region Constants

		/// <summary>
		/// These names are the same strings that ABLBChannel and ABLBMeasurementSettings write out
		/// as literals in their GlobalizedPropertyAttribute Table arguments. Renaming a constant
		/// here does not change those attributes.
		/// </summary>
		internal const string ViewOptionsResource = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions";
		internal const string MeasurementSettingsResource = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings";
		internal const string MeasurementSettingsMonitorResource = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettingsMonitor";

		#endregion

		#region Constructor (1)

		/// <summary>
		/// Nothing to set up, since all data lives in the static Instance properties of the
		/// singleton types.
		/// </summary>
		public Configuration()
		{
		}

		#endregion

		#region IPersistConfiguration

		/// <summary>
		/// Each setter casts the object to the concrete type, so a value of the wrong type throws
		/// InvalidCastException, while null passes through and is stored as the instance.
		/// </summary>
		object		IPersistConfiguration.GeneralViewOptions					{ get { return GeneralViewOptions				.Instance; } set { GeneralViewOptions					.Instance = (GeneralViewOptions				)value; } }
		object		IPersistConfiguration.ToneViewOptions						{ get { return ToneViewOptions					.Instance; } set { ToneViewOptions						.Instance = (ToneViewOptions				)value; } }
		object		IPersistConfiguration.SpeechViewOptions						{ get { return SpeechViewOptions				.Instance; } set { SpeechViewOptions					.Instance = (SpeechViewOptions				)value; } }
		object		IPersistConfiguration.LipReadViewOptions					{ get { return LipReadViewOptions				.Instance; } set { LipReadViewOptions					.Instance = (LipReadViewOptions				)value; } }
		object		IPersistConfiguration.BekesyViewOptions						{ get { return BekesyViewOptions				.Instance; } set { BekesyViewOptions					.Instance = (BekesyViewOptions				)value; } }
		object		IPersistConfiguration.AmtasViewOptions						{ get { return AmtasViewOptions					.Instance; } set { AmtasViewOptions						.Instance = (AmtasViewOptions				)value; } }
		object		IPersistConfiguration.PediatricViewOptions					{ get { return PediatricViewOptions				.Instance; } set { PediatricViewOptions					.Instance = (PediatricViewOptions			)value; } }
		object		IPersistConfiguration.LoudnessScalingViewOptions			{ get { return LoudnessScalingViewOptions		.Instance; } set { LoudnessScalingViewOptions			.Instance = (LoudnessScalingViewOptions		)value; } }
		object		IPersistConfiguration.ANLViewOptions						{ get { return ANLViewOptions					.Instance; } set { ANLViewOptions						.Instance = (ANLViewOptions					)value; } }

		object		IPersistConfiguration.GeneralMeasurementSettings			{ get { return GeneralMeasurementSettings		.Instance; } set { GeneralMeasurementSettings			.Instance = (GeneralMeasurementSettings		)value; } }
		object		IPersistConfiguration.ToneMeasurementSettings				{ get { return ToneMeasurementSettings			.Instance; } set { ToneMeasurementSettings				.Instance = (ToneMeasurementSettings		)value; } }
		object		IPersistConfiguration.SpeechMeasurementSettings				{ get { return SpeechMeasurementSettings		.Instance; } set { SpeechMeasurementSettings			.Instance = (SpeechMeasurementSettings		)value; } }
		/// <summary>
		/// These settings types are reached through BaseOptionsSingleton&lt;AudNotificationID,
		/// T&gt;.Instance instead of a static on the type itself. The getter here and the
		/// IConfiguration getter below use the same generic path, so both see the same object.
		/// </summary>
		object		IPersistConfiguration.SISIMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, SISIMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, SISIMeasurementSettings>.Instance = (SISIMeasurementSettings)value; } }
		object		IPersistConfiguration.ABLBMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, ABLBMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, ABLBMeasurementSettings>.Instance = (ABLBMeasurementSettings)value; } }
		object		IPersistConfiguration.MLDMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, MLDMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, MLDMeasurementSettings>.Instance = (MLDMeasurementSettings)value; } }
		object		IPersistConfiguration.DLIMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, DLIMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, DLIMeasurementSettings>.Instance = (DLIMeasurementSettings)value; } }
		object		IPersistConfiguration.QuickSINMeasurementSettings			{ get { return BaseOptionsSingleton<AudNotificationID, QuickSin.QuickSINMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, QuickSin.QuickSINMeasurementSettings>.Instance = (QuickSin.QuickSINMeasurementSettings)value; } }
		object		IPersistConfiguration.LipReadMeasurementSettings			{ get { return BaseOptionsSingleton<AudNotificationID, LipReadMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, LipReadMeasurementSettings>.Instance = (LipReadMeasurementSettings)value; } }
		object		IPersistConfiguration.AmtasMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, AmtasMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, AmtasMeasurementSettings>.Instance = (AmtasMeasurementSettings)value; } }
		object		IPersistConfiguration.BekesyMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, BekesyMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, BekesyMeasurementSettings>.Instance = (BekesyMeasurementSettings)value; } }
		/// <summary>
		/// Unlike the casts above, this setter and the next three use "as". A value of the wrong
		/// type is therefore stored as null instead of raising an exception.
		/// </summary>
		object		IPersistConfiguration.TinnitusMeasurementSettings			{ get { return BaseOptionsSingleton<AudNotificationID, TinnitusMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, TinnitusMeasurementSettings>.Instance = value as TinnitusMeasurementSettings; } }
		object		IPersistConfiguration.PediatricMeasurementSettings			{ get { return BaseOptionsSingleton<AudNotificationID, PediatricMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, PediatricMeasurementSettings>.Instance = value as PediatricMeasurementSettings; } }
		object		IPersistConfiguration.LoudnessScalingMeasurementSettings	{ get { return BaseOptionsSingleton<AudNotificationID, LoudnessScalingMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, LoudnessScalingMeasurementSettings>.Instance = value as LoudnessScalingMeasurementSettings; } }
		object		IPersistConfiguration.ANLMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, ANLMeasurementSettings>.Instance; } set { BaseOptionsSingleton<AudNotificationID, ANLMeasurementSettings>.Instance = value as ANLMeasurementSettings; } }

		/// <summary>
		/// Tinnitus view options have no backing singleton here: reading always yields null and
		/// writing has no effect.
		/// </summary>
		object		IPersistConfiguration.TinnitusViewOptions { get { return null; } set { } }
		/// <summary>
		/// Uses a direct cast like the setters above, so a wrong type throws InvalidCastException.
		/// </summary>
		object		IPersistConfiguration.PluginConfiguration { get { return PluginConfiguration    .Instance; } set { PluginConfiguration    .Instance = (PluginConfiguration)value; } }

		#endregion

		#region Default Options

		/// <summary>
		/// Each singleton is tested with IsInstantiated before its Instance is read, so only
		/// singletons that already exist have their property cache invalidated. The list covers the
		/// same view options and measurement settings as IPersistConfiguration, apart from tinnitus
		/// view options and PluginConfiguration.
		/// </summary>
		public void InvalidatePropertyCache()
		{
			if (GeneralViewOptions					.IsInstantiated) GeneralViewOptions					.Instance.InvalidatePropertyCache();
			if (ToneViewOptions						.IsInstantiated) ToneViewOptions					.Instance.InvalidatePropertyCache();
			if (SpeechViewOptions					.IsInstantiated) SpeechViewOptions					.Instance.InvalidatePropertyCache();
			if (LipReadViewOptions					.IsInstantiated) LipReadViewOptions					.Instance.InvalidatePropertyCache();
			if (AmtasViewOptions					.IsInstantiated) AmtasViewOptions					.Instance.InvalidatePropertyCache();
			if (BekesyViewOptions					.IsInstantiated) BekesyViewOptions					.Instance.InvalidatePropertyCache();
			if (PediatricViewOptions				.IsInstantiated) PediatricViewOptions				.Instance.InvalidatePropertyCache();
			if (LoudnessScalingViewOptions			.IsInstantiated) LoudnessScalingViewOptions			.Instance.InvalidatePropertyCache();
			if (ANLViewOptions						.IsInstantiated) ANLViewOptions						.Instance.InvalidatePropertyCache();

			if (GeneralMeasurementSettings			.IsInstantiated) GeneralMeasurementSettings			.Instance.InvalidatePropertyCache();
			if (ToneMeasurementSettings				.IsInstantiated) ToneMeasurementSettings			.Instance.InvalidatePropertyCache();
			if (SpeechMeasurementSettings			.IsInstantiated) SpeechMeasurementSettings			.Instance.InvalidatePropertyCache();

			// The generic BaseOptionsSingleton form is used for both the check and the call,
			// matching how these settings are reached everywhere else in this class.
			if (BaseOptionsSingleton<AudNotificationID, SISIMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, SISIMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, ABLBMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, ABLBMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, MLDMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, MLDMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, DLIMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, DLIMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, QuickSin.QuickSINMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, QuickSin.QuickSINMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, LipReadMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, LipReadMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, AmtasMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, AmtasMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, BekesyMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, BekesyMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, TinnitusMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, TinnitusMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, PediatricMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, PediatricMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, LoudnessScalingMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, LoudnessScalingMeasurementSettings>.Instance.InvalidatePropertyCache();
			if (BaseOptionsSingleton<AudNotificationID, ANLMeasurementSettings>.IsInstantiated) BaseOptionsSingleton<AudNotificationID, ANLMeasurementSettings>.Instance.InvalidatePropertyCache();
		}

		#endregion

		#region IConfiguration

		/// <summary>
		/// Typed, get-only counterparts of the IPersistConfiguration members. Callers can read and
		/// modify the returned objects but cannot replace them through this interface.
		/// </summary>
		IGeneralViewOptions						IConfiguration.GeneralViewOptions					{ get { return GeneralViewOptions				.Instance; } }
		IToneViewOptions						IConfiguration.ToneViewOptions						{ get { return ToneViewOptions					.Instance; } }
		ISpeechViewOptions						IConfiguration.SpeechViewOptions					{ get { return SpeechViewOptions				.Instance; } }
		ILipReadViewOptions						IConfiguration.LipReadViewOptions					{ get { return LipReadViewOptions				.Instance; } }
		IAmtasViewOptions						IConfiguration.AmtasViewOptions						{ get { return AmtasViewOptions					.Instance; } }
		IBekesyViewOptions						IConfiguration.BekesyViewOptions					{ get { return BekesyViewOptions				.Instance; } }
		IPediatricViewOptions					IConfiguration.PediatricViewOptions					{ get { return PediatricViewOptions				.Instance; } }
		ILoudnessScalingViewOptions				IConfiguration.LoudnessScalingViewOptions			{ get { return LoudnessScalingViewOptions		.Instance; } }
		IANLViewOptions							IConfiguration.ANLViewOptions						{ get { return ANLViewOptions					.Instance; } }

		IGeneralMeasurementSettings				IConfiguration.GeneralMeasurementSettings			{ get { return GeneralMeasurementSettings		.Instance; } }
		IToneMeasurementSettings				IConfiguration.ToneMeasurementSettings				{ get { return ToneMeasurementSettings			.Instance; } }
		ISpeechMeasurementSettings				IConfiguration.SpeechMeasurementSettings			{ get { return SpeechMeasurementSettings		.Instance; } }
		ISISIMeasurementSettings				IConfiguration.SISIMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, SISIMeasurementSettings>.Instance; } }
		IABLBMeasurementSettings				IConfiguration.ABLBMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, ABLBMeasurementSettings>.Instance; } }
		IMLDMeasurementSettings					IConfiguration.MLDMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, MLDMeasurementSettings>.Instance; } }
		IDLIMeasurementSettings					IConfiguration.DLIMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, DLIMeasurementSettings>.Instance; } }
		IQuickSINMeasurementSettings			IConfiguration.QuickSINMeasurementSettings			{ get { return BaseOptionsSingleton<AudNotificationID, QuickSin.QuickSINMeasurementSettings>.Instance; } }
		ILipReadMeasurementSettings				IConfiguration.LipReadMeasurementSettings			{ get { return BaseOptionsSingleton<AudNotificationID, LipReadMeasurementSettings>.Instance; } }
		IAmtasMeasurementSettings				IConfiguration.AmtasMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, AmtasMeasurementSettings>.Instance; } }
		IBekesyMeasurementSettings				IConfiguration.BekesyMeasurementSettings			{ get { return BaseOptionsSingleton<AudNotificationID, BekesyMeasurementSettings>.Instance; } }
		ITinnitusMeasurementSettings			IConfiguration.TinnitusMeasurementSettings			{ get { return BaseOptionsSingleton<AudNotificationID, TinnitusMeasurementSettings>.Instance; } }
		IPediatricMeasurementSettings			IConfiguration.PediatricMeasurementSettings			{ get { return BaseOptionsSingleton<AudNotificationID, PediatricMeasurementSettings>.Instance; } }
		ILoudnessScalingMeasurementSettings		IConfiguration.LoudnessScalingMeasurementSettings	{ get { return BaseOptionsSingleton<AudNotificationID, LoudnessScalingMeasurementSettings>.Instance; } }
		IANLMeasurementSettings					IConfiguration.ANLMeasurementSettings				{ get { return BaseOptionsSingleton<AudNotificationID, ANLMeasurementSettings>.Instance; } }

		IPluginConfiguration					IConfiguration.PluginConfiguration				{ get { return PluginConfiguration				.Instance; } }
		/// <summary>
		/// RuntimeState is exposed only here, and not through IPersistConfiguration.
		/// </summary>
		IRuntimeState							IConfiguration.RuntimeState						{ get { return RuntimeState						.Instance; } }

		bool IConfiguration.PlaceStimulusToLeft
		{
			get
			{
				// The StimulusPosition option decides the result. Configuration forces left (true)
				// and Reverse forces right (false). Audiometer derives the side from the current
				// test mode's stimulus routing.
				switch (PluginConfiguration.Instance.StimulusPosition)
				{
					case StimulusPosition.Audiometer:		return PlaceToTheLeft ();
					case StimulusPosition.Configuration:	return true;
					case StimulusPosition.Reverse:			return false;
					default:
						// Any StimulusPosition value not handled above makes this getter throw
						// ArgumentOutOfRangeException, so a newly added enum member needs its own
						// case.
						throw new ArgumentOutOfRangeException ("Unknown StimulusPosition: " + PluginConfiguration.Instance.StimulusPosition);
				}
			}
		}

		public	bool	IsTransducerAvailable (Transducers transducer)
		{

			// These five Transducers values count as button transducers and go through the extra
			// check below.
			bool		button = transducer == Transducers.Button
							  || transducer == Transducers.ButtonOn_Dig
							  || transducer == Transducers.ButtonOn_Tim
							  || transducer == Transducers.ButtonCon_Dig
							  || transducer == Transducers.ButtonCon_Tim;

			// True when the current test mode is ExternalSoundSource, or when portable speech is
			// Inactive.
			bool		pspeechInCorrectTm = RuntimeState.Instance.CurrentTM == TM.ExternalSoundSource || PluginConfiguration.Instance.PortableSpeechState == PortableSpeechState.Inactive;

			// Button transducers are refused outright when neither condition holds, whatever the
			// device supports. For example, ButtonOn_Dig in a test mode other than
			// ExternalSoundSource, with portable speech not Inactive, returns false here.
			if (button && !pspeechInCorrectTm)		
				return false;

			// Every other case, including button transducers that passed the check above, is
			// answered by the device capabilities.
			return RuntimeState.DeviceCapabilities.HasTransducer (transducer);
		}

		/// <summary>
		/// Looks up the current test mode, takes its stimulus routing, and converts that routing
		/// into a side.
		/// </summary>
		private	bool	PlaceToTheLeft ()
		{
			TM					tm	= RuntimeState.Instance.CurrentTM;
			RoutingSelection	r	= GetRoutingFrom (tm);

			return PlaceToTheLeft (r);
		}

		private	RoutingSelection	GetRoutingFrom (TM tm)
		{
			// SISI, DLI, ABLB and loudness scaling read their own settings. Every other test mode
			// uses the stimulus channel of the general measurement selection.
			switch (tm)
			{
				case TM.SISI:			return BaseOptionsSingleton<AudNotificationID, SISIMeasurementSettings>.Instance.TestEarRouting;
				case TM.DigitalIntensityDiscrimination:		return BaseOptionsSingleton<AudNotificationID, DLIMeasurementSettings>.Instance.DLIChannel.Routing;
				// For ABLB, the channel's routing is passed through
				// MeasCondHelper.GetOtherRoutingSide instead of being used as is, as the other
				// cases do.
				case TM.AbsoluteLoudnessBalance:		return MeasCondHelper.GetOtherRoutingSide (BaseOptionsSingleton<AudNotificationID, ABLBMeasurementSettings>.Instance.ABLBChannel.Routing);
				case TM.LoudnessScaling:	return BaseOptionsSingleton<AudNotificationID, LoudnessScalingMeasurementSettings>.Instance.Routing;
				default:				return GeneralMeasurementSettings.Instance.MeasurementSelection.StimulusChannel.Routing;
			}
		}

		private	bool	PlaceToTheLeft (RoutingSelection	stimulusRouting)
		{
			// A binaural stimulus has no single side, so the masking channel decides instead.
			if (stimulusRouting == RoutingSelection.LeftRight)
				return		PlaceToTheLeft_BinauralStimulus ();

			// With LookPatientInTheEye set, any routing except Left returns true. For example,
			// Right gives true and Left gives false.
			if (PluginConfiguration.Instance.LookPatientInTheEye)
				return stimulusRouting != RoutingSelection.Left;
			
			else	// EoO
				return stimulusRouting == RoutingSelection.Left;
		}

		private	bool	PlaceToTheLeft_BinauralStimulus ()
		{
			// The masking routing comes from the general measurement selection even when the
			// current test mode reads its stimulus routing from its own settings.
			RoutingSelection	masking		= GeneralMeasurementSettings.Instance.MeasurementSelection.MaskingChannel.Routing;

			// Masking on both sides returns true.
			if (masking == RoutingSelection.LeftRight)
				return true;

			// For the same flag, masking maps the opposite way to the stimulus above. With
			// LookPatientInTheEye set, masking Left gives true, just as stimulus Right does. So a
			// binaural stimulus masked on the left is placed like a stimulus routed to the right.
			if (PluginConfiguration.Instance.LookPatientInTheEye)
				return masking == RoutingSelection.Left;

			else	// EoO
				return masking != RoutingSelection.Left;
		}

		#endregion

		#region System.IDisposable

		/// <summary>
		/// Configuration re-implements IDisposable explicitly. Calls made through an IDisposable
		/// reference, including a using statement, run this method, while a direct Dispose call on
		/// a Configuration-typed reference runs Component.Dispose instead.
		/// </summary>
		void System.IDisposable.Dispose ()
		{
			// Only the singletons listed in this method are set to null. The others (lip-read,
			// Amtas, Bekesy, pediatric, loudness scaling, DLI, QuickSIN, tinnitus) keep their
			// current instances after disposal.
			GeneralViewOptions					.Instance = null;
			ToneViewOptions						.Instance = null;
			SpeechViewOptions					.Instance = null;

			GeneralMeasurementSettings			.Instance = null;
			ToneMeasurementSettings				.Instance = null;
			SpeechMeasurementSettings			.Instance = null;
			BaseOptionsSingleton<AudNotificationID, SISIMeasurementSettings>.Instance = null;
			BaseOptionsSingleton<AudNotificationID, ABLBMeasurementSettings>.Instance = null;
			BaseOptionsSingleton<AudNotificationID, MLDMeasurementSettings>.Instance = null;

			// PluginConfiguration and RuntimeState are cleared as well. Both are read by
			// PlaceStimulusToLeft and IsTransducerAvailable.
			PluginConfiguration					.Instance = null;
			RuntimeState						.Instance = null;

			ANLViewOptions						.Instance = null;
			BaseOptionsSingleton<AudNotificationID, ANLMeasurementSettings>.Instance = null;
		}

		#endregion
	}
}
