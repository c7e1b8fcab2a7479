/*
 * Holds two on/off intercom settings, TalkToAssistant and AllowToneStimulation. Each is false by
 * default and reported with its own AudNotificationID. The file also defines an enum converter
 * over Enumx that passes EarStates.Diotic and EarStates.Monotic to Hide.
 */
using System;
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof (ExpandableObjectConverter<InterCom, AudNotificationID>))]
    public sealed class InterCom : ExpandableOption<AudNotificationID>, IInterCom
    {
        public InterCom() :  base(AudNotificationID.Unspecified)
        {
        }

        /// <summary>
        /// Both flags default to false, which is also the value of an unset bool field, so the
        /// DefaultValue attributes match a new instance without any initializer.
        /// </summary>
        private const bool talkToAssistantDefault = false;
        private bool talkToAssistant;
        [DefaultValue(talkToAssistantDefault), TypeConverter(typeof (OnOffConverter))]
        [GlobalizedProperty("TalkToAssistant", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        public bool TalkToAssistant
        {
            get { return talkToAssistant; }
            set
            {
                SetAndNotify(ref talkToAssistant, value, AudNotificationID.TalkToAssistant);
            }
        }

        private void OnOptionsChanged(object sender, System.EventArgs e)
        {
            Notify(e);
        }

        private const bool allowToneStimulationDefault = false;
        private bool allowToneStimulation;
        [DefaultValue(allowToneStimulationDefault), TypeConverter(typeof (OnOffConverter))]
        [GlobalizedProperty("AllowToneStimulation", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool AllowToneStimulation
        {
            get { return allowToneStimulation; }
            set
            {
                SetAndNotify(ref allowToneStimulation, value, AudNotificationID.AllowToneStimulation);
            }
        }


        // ICloneable

        public override object Clone()
        {
            return Clone(this);
        }
    } // InterCom

    /// <summary>
    /// Lists enum values through the base EnumTypeConverter; the constructor passes Diotic and
    /// Monotic to Hide.
    /// </summary>
    public class MultispeakerSaveAsTypeConverter : NorsaVel.BinarySerializer.EnumTypeConverter
    {
        private MultispeakerSaveAsTypeConverter()
            : base (typeof (Enumx))
        {
            Hide(EarStates.Diotic);
            Hide(EarStates.Monotic);
        }
    }
}
