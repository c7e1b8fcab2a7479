/*
 * Groups two channel objects with step size, stim lock and track into one expandable option. The
 * constructor subscribes to OptionsChanged on both channels. Each event passes through
 * channel_OptionsChanged, which turns a channel-local ID into an AudNotificationID; level, routing
 * and transducer get per-channel IDs, and the other transducer IDs are shared by both channels.
 * The Channel1 and Channel2 setters copy into the existing objects through Initialize instead of
 * replacing them, so those subscriptions stay attached. StimulusChannel and MaskingChannel are
 * typed, XML-ignored views of the same two objects.
 */
using System;
using BriteMex.Utility;
using BriteMex.Plugin.Aud.Data.Configuration;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	[TypeConverter(typeof(ExpandableObjectConverter<MeasurementSelection, AudNotificationID>))]
	public class MeasurementSelection : ExpandableOption<AudNotificationID>, IGeneralMeasurementSelection
	{
		public MeasurementSelection()
			:
			base(AudNotificationID.Unspecified)
		{
			// Field initializers run before this body, so channel1 and channel2 already exist when
			// the handlers are attached.
			this.channel1.OptionsChanged +=
				new EventHandler(this.channel1_OptionsChanged);

			this.channel2.OptionsChanged +=
				new EventHandler(this.channel2_OptionsChanged);
		}

		private void channel2_OptionsChanged(object sender, EventArgs e)
		{
			this.channel_OptionsChanged(sender, e, 2);
		}

		private void channel1_OptionsChanged(object sender, EventArgs e)
		{
			this.channel_OptionsChanged(sender, e, 1);
		}

		/// <summary>
		/// channelNo picks the ID set; for example, a Routing change sent by channel 2 arrives with
		/// channelNo 2 and is re-raised as Channel2Routing.
		/// </summary>
		private void channel_OptionsChanged(
			object sender,
			EventArgs e,
			int channelNo)
		{
			// Only these typed arguments carry a channel-local ID to translate; any other
			// EventArgs is forwarded unchanged through Notify(e).
			if (e is BriteMex.Plugin.EventArgs<GeneralChannel.GenLocalNotificationID> genEventArgs)
			{
				AudNotificationID notificationID;
				switch (genEventArgs.Value)
				{
					case GeneralChannel.GenLocalNotificationID.Level:
						notificationID = (channelNo == 1) ? AudNotificationID.Channel1Level : AudNotificationID.Channel2Level;
						break;
					case GeneralChannel.GenLocalNotificationID.Routing:
						notificationID = (channelNo == 1) ? AudNotificationID.Channel1Routing : AudNotificationID.Channel2Routing;
						break;
					case GeneralChannel.GenLocalNotificationID.Transducer:
						notificationID = (channelNo == 1) ? AudNotificationID.Channel1TransducerGroup : AudNotificationID.Channel2TransducerGroup;
						break;

					// These IDs are not split by channel, so a TransducerGroup change raises the
					// same AudNotificationID whichever channel sent it.
					case GeneralChannel.GenLocalNotificationID.TransducerGroup:
						notificationID = AudNotificationID.TransducerGroup;
						break;
					case GeneralChannel.GenLocalNotificationID.T2ACTransducer:
						notificationID = AudNotificationID.T2ACTransducer;
						break;
					case GeneralChannel.GenLocalNotificationID.MEACTransducer:
						notificationID = AudNotificationID.MEACTransducer;
						break;
					case GeneralChannel.GenLocalNotificationID.SFMaskingTransducer:
						notificationID = AudNotificationID.SFMaskingTransducer;
						break;
					case GeneralChannel.GenLocalNotificationID.ACMaskingTransducer:
						notificationID = AudNotificationID.ACMaskingTransducer;
						break;
					// Any local ID not listed still raises a notification, but only as
					// Unspecified.
					default:
						notificationID = AudNotificationID.Unspecified;
						break;
				}
				this.Notify(notificationID);
			}
			else
			{
				this.Notify(e);
			}
		}

		private GeneralChannel channel1 = new GeneralChannel1();
		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[GlobalizedProperty("Channel1", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public GeneralChannel Channel1
		{
			get
			{
				return this.channel1;
			}

			set
			{
				// Copies the incoming values into the existing channel1 instead of swapping the
				// object. A new object would not carry the OptionsChanged subscription made in the
				// constructor.
				channel1.Initialize((GeneralChannel)value);
			}
		}
		IGeneralMeasurementSelectionOneChannel IGeneralMeasurementSelection.Channel1 => this.channel1;

		private GeneralChannel channel2 = new GeneralChannel2();
		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[GlobalizedProperty("Channel2", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public GeneralChannel Channel2
		{
			get
			{
				return this.channel2;
			}
			set
			{
				channel2.Initialize((GeneralChannel)value);
			}
		}
		IGeneralMeasurementSelectionOneChannel IGeneralMeasurementSelection.Channel2 => (IGeneralMeasurementSelectionOneChannel)this.channel2;

		[System.Xml.Serialization.XmlIgnore]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithManual, VisibleWithSparc>))]
		[GlobalizedProperty("StimulusChannel", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public GeneralChannel1 StimulusChannel => (GeneralChannel1) this.channel1;
		IGeneralMeasurementSelectionChannel1 IGeneralMeasurementSelection.StimulusChannel => (IGeneralMeasurementSelectionChannel1) this.channel1;

		[System.Xml.Serialization.XmlIgnore]
		[PropertyVisible(typeof(VisibleWithSparc))]
		[GlobalizedProperty("MaskingStimulus2Channel", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public GeneralChannel2 MaskingChannel => (GeneralChannel2) this.channel2;
		IGeneralMeasurementSelectionChannel2 IGeneralMeasurementSelection.MaskingChannel => (IGeneralMeasurementSelectionChannel2)this.channel2;

		private const StepSize stepSizeDefault = StepSize.Step5dB;
		/// <summary>
		/// Starts at the 5 dB step so it equals the DefaultValue on both step-size properties.
		/// </summary>
		private StepSize stepSize = StepSize.Step5dB;
		[DefaultValue(StepSize.Step5dB)]
		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[GlobalizedProperty("StepSize", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public StepSize StepSize
		{
			get => this.stepSize;
            set => this.SetAndNotify(ref this.stepSize, value, AudNotificationID.StepSize);
        }

		/// <summary>
		/// Shares the stepSize field with StepSize, and its setter goes through StepSize, so a
		/// change raises the StepSize notification under either name.
		/// </summary>
		[DefaultValue(StepSize.Step5dB)]
		[PropertyVisible(typeof(VisibleWithSparc))]
		[TypeConverter(typeof(SparcStepSizeEnumConverter))]
		[GlobalizedProperty("StepSize", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public StepSize StimMaskingStepSize
		{
			get => this.stepSize;
			set => this.StepSize = value;
		}

		private bool stimLock = stimLockdefault;
		private const bool stimLockdefault = false;
		[DefaultValue(stimLockdefault)]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("StimLock", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool StimLock
		{
			get => this.stimLock;
			set => this.SetAndNotify(ref this.stimLock, value, AudNotificationID.StimLock);
		}

		private bool track = trackDefault;
		private const bool trackDefault = false;
		[DefaultValue(trackDefault)]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("Track", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool Track
		{
			get => this.track;
			set => this.SetAndNotify(ref this.track, value, AudNotificationID.Track);
		}

		/// <summary>
		/// Passes itself, typed as MeasurementSelection, to the base Clone overload.
		/// </summary>
		public override object Clone()
		{
			return this.Clone(this as MeasurementSelection);
		}
	}
}
