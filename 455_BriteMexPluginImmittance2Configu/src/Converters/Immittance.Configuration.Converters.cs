/*
 * Supplies the helpers that the immittance option grid attaches to its properties. The enum
 * converters pick members to pass to the base Hide method, and some of them decide this from
 * DevShortcuts connection and capability checks. The unit converters each bind a single resource
 * string as their unit. The double converters fill _myValidValues with a fixed list or a stepped
 * range. The enum converters run their checks once, in the constructor. IsReadOnly and the
 * IPropertyVisibility classes instead read DevShortcuts again on every get, so their answers
 * follow the current device state.
 */
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.FeatureLicense.Util;
using NorsaVel.BinarySerializer;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Interface.Tymp;
using BriteMex.Utility;
using BriteMex.Plugin.Immittance2.DiContainer;

namespace BriteMex.Plugin.Immittance2.Configuration.Converters
{
    /// <summary>
    /// Passes the EnumStrings table and two key names to BoolTypeConverterBase; which key stands
    /// for true is decided by the base.
    /// </summary>
    public class PressureScaleConverter : BoolTypeConverterBase
    {
        public PressureScaleConverter()
            : base(typeof( EnumStrings ), "Negative600To400daPa", "Negative400To200daPa")
        {
        }
    }


    public class GradientConverter : BoolTypeConverterBase
    {
        public GradientConverter()
            : base(typeof( EnumStrings ), "Ratio", "TympanometricWidth")
        {
        }
    }

    public class IsSingleProbeToneFrequencyConverter : HasIsReadOnlyGetter
    {
        /// <summary>
        /// Because this hides the base member with new, a caller holding the object as
        /// HasIsReadOnlyGetter gets the base member, not this one.
        /// </summary>
        public new bool IsReadOnly
        {
            get
            {
                // Without diagnostic availability the value is read-only, whatever the licences
                // are.
                if ( !DevShortcuts.DiagnosticIsAvailable )
                    return true;
                // Counts how many of the four probe-tone capabilities are enabled.
                var count = 0;

                var flags = new[] { Capability.ImmProbeTone226, Capability.ImmProbeTone678, Capability.ImmProbeTone800, Capability.ImmProbeTone1000 }.ToList();

                foreach ( var flag in flags )
                {
                    if ( DevShortcuts.Capabilities.IsCapabilityEnabled( flag ) )
                        ++count;
                }

                // The property is read-only only when exactly one tone is licensed, so there is
                // nothing to choose between. With 226 alone, count is 1 and the result is true.
                // With 226 and 1000, count is 2 and the result is false. With none, count is 0 and
                // the result is also false.
                return (count == 1);
            }
        }
    }

    public class LocalEnumTypeConverter : EnumTypeConverter
    {
        public LocalEnumTypeConverter()
            : base(typeof( EnumStrings ))
        {
        }
    }

    public class DbStepSizeConverter : LocalEnumTypeConverter
    {

        public DbStepSizeConverter()
        {
            // The only member passed to Hide, and it is passed unconditionally.
            Hide( DbStepSize.UseCustomSizes );
        }
    }


    public class ProbeToneFrequencyConverter : LocalEnumTypeConverter
    {
        public ProbeToneFrequencyConverter()
        {
            // hide indicated tone freq if it's license doesn't included
            if ( !DevShortcuts.Capabilities.IsCapabilityEnabled( Capability.ImmProbeTone226 ) )
                Hide( ProbeToneFrequency.Freq226 );
            // Each tone is checked on its own, so any mix of the four can be hidden, including all
            // of them.
            if ( !DevShortcuts.Capabilities.IsCapabilityEnabled( Capability.ImmProbeTone678 ) )
                Hide( ProbeToneFrequency.Freq678 );
            if ( !DevShortcuts.Capabilities.IsCapabilityEnabled( Capability.ImmProbeTone800 ) )
                Hide( ProbeToneFrequency.Freq800 );
            if ( !DevShortcuts.Capabilities.IsCapabilityEnabled( Capability.ImmProbeTone1000 ) )
                Hide( ProbeToneFrequency.Freq1000 );
        }
    }

    public class StimulusOutputConverter : LocalEnumTypeConverter
    {
        public StimulusOutputConverter()
        {
            // Ipsi is always hidden, while Contra is hidden only when no contra phone is
            // available.
            Hide( StimulusOutput.Ipsi );
            if ( !DevShortcuts.ContraPhoneAvailable )
                Hide( StimulusOutput.Contra );
        }
    }

    public class TympSweepSpeedConverter : LocalEnumTypeConverter
    {
        public TympSweepSpeedConverter()
        {
            Hide( TympSweepSpeed.Manual );
            // Both slow speeds hinge on one capability and are hidden or kept together; Manual is
            // hidden regardless.
            if ( !DevShortcuts.Capabilities.IsCapabilityEnabled( Capability.ImmEnableSlowSpeedTymp ) )
            {
                Hide( TympSweepSpeed.Speed20daPaPerSecond );
                Hide( TympSweepSpeed.Speed50daPaPerSecond );
            }
        }
    }

    public class ReflexSignalTypePresentationOrderConverter : LocalEnumTypeConverter
    {
        public ReflexSignalTypePresentationOrderConverter()
        {
            // Three fixed members are hidden; the other members stay as the base leaves them.
            Hide(ReflexSignalType.Freq250Hz);
            Hide(ReflexSignalType.Freq3kHz);
            Hide(ReflexSignalType.Freq6kHz);
        }
    }

    public class LimitedMinimumPressureConverter : LocalEnumTypeConverter
    {
        public LimitedMinimumPressureConverter()
        {
            // The four lowest settings are hidden, leaving Minus400 through Minus100.
            Hide( MinimumPressure.Minus450 );
            Hide( MinimumPressure.Minus500 );
            Hide( MinimumPressure.Minus550 );
            Hide( MinimumPressure.Minus600 );
        }
    }

    public class LimitedMaximumPressureConverter : LocalEnumTypeConverter
    {
        public LimitedMaximumPressureConverter()
        {
            // The four highest settings are hidden, leaving Plus100 through Plus200.
            Hide( MaximumPressure.Plus250 );
            Hide( MaximumPressure.Plus300 );
            Hide( MaximumPressure.Plus350 );
            Hide( MaximumPressure.Plus400 );
        }
    }

    /// <summary>
    /// Each nested converter only hands its unit label to UnitTypeConverter.
    /// </summary>
    internal class UnitTypeConverters
    {
        public class DaPaPerSecondConverter : UnitTypeConverter
        {
            public DaPaPerSecondConverter()
                : base(ConfigurationResource.DaPaPerSecond)
            {
            }
        }

        public class DecibelConverter : UnitTypeConverter
        {
            public DecibelConverter()
                : base(ConfigurationResource.dB)
            {
            }
        }

        public class DecibelHLConverter : UnitTypeConverter
        {
            public DecibelHLConverter()
                : base(EnumStrings.dBHL)
            {
            }
        }

        public class DaPaConverter : UnitTypeConverter
        {
            public DaPaConverter()
                : base(ConfigurationResource.DaPa)
            {
            }
        }

        public class MmhoConverter : UnitTypeConverter
        {
            public MmhoConverter()
                : base(ConfigurationResource.Mmho)
            {
            }
        }


        public class SecondConverter : UnitTypeConverter
        {
            public SecondConverter()
                : base(ConfigurationResource.Second)
            {
            }
        }
    }

    public class DeflectionTypeConverter : DoubleUnitTypeConverter
    {
        /// <summary>
        /// Unit must be assigned here, because the override is a plain auto-property with no value
        /// of its own.
        /// </summary>
        public DeflectionTypeConverter()
        {
            Unit = EnumStrings.Mmho;
        }

        internal override string Unit { get; set; }

        /// <summary>
        /// Four values, symmetric around zero.
        /// </summary>
        internal override void initializeValidValues()
        {
            _myValidValues.Add(-0.3);
            _myValidValues.Add(-0.15);
            _myValidValues.Add(0.15);
            _myValidValues.Add(0.3);
        }
    }

    public class MonitorDeflectionTypeConverter : DoubleUnitTypeConverter
    {
        public MonitorDeflectionTypeConverter()
        {
            Unit = EnumStrings.Mmho;
        }

        internal override string Unit { get; set; }

        /// <summary>
        /// Only the two positive deflections from the full list.
        /// </summary>
        internal override void initializeValidValues()
        {
            _myValidValues.Add(0.15);
            _myValidValues.Add(0.3);
        }
    }

    public class ScreeningStartLevelTypeConverter : DoubleUnitTypeConverter
    {
        /// <summary>
        /// The getter always returns the same label and the setter discards what it receives, so
        /// assigning Unit has no effect here, unlike in the deflection converters.
        /// </summary>
        internal override string Unit
        {
            get { return EnumStrings.dBHL; }
            set { }
        }

        internal override void initializeValidValues()
        {
            // Steps of 5 from 70 to 100 inclusive: 70, 75, …, 100, which is seven values.
            for ( var value = 70; value <= 100; value += 5 )
            {
                _myValidValues.Add( value );
            }
        }
    }

    public class ThresholdStartLevelTypeConverter : DoubleUnitTypeConverter
    {
        internal override string Unit
        {
            get { return EnumStrings.dBHL; }
            set { }
        }

        internal override void initializeValidValues()
        {
            // From 50 to 95 in steps of 5, which is ten values.
            for ( var value = 50; value <= 95; value += 5 )
            {
                _myValidValues.Add( value );
            }
        }
    }

    public class ThresholdMaxLevelTypeConverter : DoubleUnitTypeConverter
    {
        internal override string Unit
        {
            get { return EnumStrings.dBHL; }
            set { }
        }

        internal override void initializeValidValues()
        {
            // From 95 to 120 in steps of 5, which is six values; 95 is shared with the top of the
            // threshold start range.
            for ( var value = 95; value <= 120; value += 5 )
            {
                _myValidValues.Add( value );
            }
        }
    }

    public class StartLevelNoiseTypeConverter : DoubleUnitTypeConverter
    {
        internal override string Unit
        {
            get { return EnumStrings.dBHL; }
            set { }
        }

        internal override void initializeValidValues()
        {
            // From 50 to 90 in steps of 5, which is nine values.
            for ( var value = 50; value <= 90; value += 5 )
            {
                _myValidValues.Add( value );
            }
        }
    }

    #region Visibilities

    /// <summary>
    /// Hides a property unconditionally.
    /// </summary>
    public class Invisible : IPropertyVisibility
    {
        public bool Visible
        {
            get { return false; }
        }
    }

    public sealed class VisibleWithAnyConnection : IPropertyVisibility
    {
        public bool Visible
        {
            get { return DevShortcuts.Connected; }
        }
    }

    public sealed class VisibleWithScreeningConnection : IPropertyVisibility
    {
        public bool Visible => DevShortcuts.ScreenerIsAvailable;
    }

    public sealed class VisibleWithDiagnosticConnection : IPropertyVisibility
    {
        public bool Visible => DevShortcuts.DiagnosticIsAvailable;
    }

    public sealed class VisibleWithThresholdConnection : IPropertyVisibility
    {
        /// <summary>
        /// Requires a connection and at least one of the two ipsi reflex capabilities.
        /// </summary>
        public bool Visible => DevShortcuts.Connected
            && DevShortcuts.Capabilities.AreAnyCapabilitiesEnabled(Capability.ImmReflexIpsiScreening, Capability.ImmReflexIpsiThreshold);
    }

    public sealed class VisibleWithDecayConnection : IPropertyVisibility
    {
        /// <summary>
        /// Both the connection and the decay capability must hold.
        /// </summary>
        public bool Visible => DevShortcuts.Connected && DevShortcuts.Capabilities.IsCapabilityEnabled(Capability.ImmReflexDecay);
    }

    public sealed class VisibleWithEtfpConnection : IPropertyVisibility
    {
        public bool Visible => DevShortcuts.Connected && DevShortcuts.Capabilities.IsCapabilityEnabled(Capability.ImmEtfPerforated);
    }

    public sealed class VisibleWithContraPhoneAvailable : IPropertyVisibility
    {
        public bool Visible => DevShortcuts.ContraPhoneAvailable;
    }

    #endregion
}
