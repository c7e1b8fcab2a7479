/*
 * Builds one "PTM" command that carries the tympanometry and reflex settings in a single
 * positional payload. The constructor only stores the four settings objects. GetCommand reads from
 * them, mixes their values with fixed numbers, and writes everything as int24 values plus two text
 * fields of width 21. Nothing in the payload labels a field, so adding, removing or reordering any
 * call shifts every later value.
 */
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using System;
using EarSideOtoFlex = IxbeVel.Immittance.TestModel.Interface.EarSide;
using IxbeVel.Immittance.OtoFlex.Interface;

namespace IxbeVel.Immittance.OtoFlex
{
	public sealed class SetDeviceSettingsCommand : OtoFlexCommand
	{
		private readonly ITympDeviceSettings _tympDeviceSettings;
		private readonly IReflexDeviceSettings _reflexScreeningDeviceSettings;
		private readonly IReflexDeviceSettings _reflexThresholdDeviceSettings;
		private readonly IReflexDeviceSettings _reflexDecayDeviceSettings;

		private const long ReflexSignalTypeNone = 0;
		private const long ReflexSignalTypePureTone500Hz = 1;
		private const long ReflexSignalTypePureTone1000Hz = 2;
		private const long ReflexSignalTypePureTone2000Hz = 4;
		private const long ReflexSignalTypePureTone4000Hz = 16;

		private const long OtoFlexUnitMilliLitre100 = 2;
		private const long OtoFlexUnitMicroMho = 7;

		/// <summary>
		/// The settings are read only when GetCommand runs; nothing is checked here, so a null
		/// argument fails inside GetCommand.
		/// </summary>
		public SetDeviceSettingsCommand(ITympDeviceSettings tympDeviceSettings,
			IReflexDeviceSettings reflexScreeningMeasurementSettings,
			IReflexDeviceSettings reflexThresholdMeasurementSettings,
			IReflexDeviceSettings reflexDecayMeasurementSettings)
		{
			_tympDeviceSettings = tympDeviceSettings;
			_reflexScreeningDeviceSettings = reflexScreeningMeasurementSettings;
			_reflexThresholdDeviceSettings = reflexThresholdMeasurementSettings;
			_reflexDecayDeviceSettings = reflexDecayMeasurementSettings;
		}

		/// <summary>
		/// Each AddInt24ToPayload call appends one value in the order shown, so the sequence of
		/// calls is the wire layout.
		/// </summary>
		public override byte[] GetCommand()
		{
			//Sys_CalibrateTransducer_str

			AddInt24ToPayload(4);
			AddFixedStringToPayload("Adult", 21);
		    // Only ear and probe tone frequency in this first block come from the tymp settings;
		    // the other numbers are fixed.
		    AddInt24ToPayload(1);
	        AddInt24ToPayload(901);
            AddInt24ToPayload(0);
			AddInt24ToPayload(1);
            AddInt24ToPayload((int)_tympDeviceSettings.Ear);
            AddInt24ToPayload(1); //Unit
            AddInt24ToPayload(_tympDeviceSettings.ProbeToneFrequency);
			AddInt24ToPayload(0);

			//Sys_AdmittanceOpCar_str 36
			AddFixedStringToPayload("Adult, 226Hz", 21);
			AddInt24ToPayload(-100);
			AddInt24ToPayload(50);
			AddInt24ToPayload(30);
			AddInt24ToPayload(0);
			AddInt24ToPayload(170); 
			AddInt24ToPayload(0);
			AddInt24ToPayload(2);
			AddInt24ToPayload(2);
			AddInt24ToPayload(0);
			// These four screener values come from the tymp settings, with sweep direction
			// converted by OTOFlexConverter before the int cast.
			AddInt24ToPayload(_tympDeviceSettings.PumpSpeedScreener);
            AddInt24ToPayload((int)OTOFlexConverter.Convert(_tympDeviceSettings.SweepDirectionScreener));
            AddInt24ToPayload(_tympDeviceSettings.MinimumPressureScreener);
            AddInt24ToPayload(_tympDeviceSettings.MaximumPressureScreener);
			AddInt24ToPayload(1);
			AddInt24ToPayload(0);
			AddInt24ToPayload(1);


			//BAEBasicConditionSet_str 19
			AddInt24ToPayload(_reflexScreeningDeviceSettings.ProbeToneFrequency); 
			AddInt24ToPayload(20);
			AddInt24ToPayload(0);
			AddInt24ToPayload(1);
			// Times are multiplied by 1000 and cast to long, which drops any fraction left after
			// scaling; a value of 0.25 gives 250.
			AddInt24ToPayload((long) (_reflexScreeningDeviceSettings.PreTime * 1000));
		    AddInt24ToPayload((long) (_reflexScreeningDeviceSettings.StimTime * 1000));
		    AddInt24ToPayload((long) (_reflexScreeningDeviceSettings.PostTime * 1000));
			AddInt24ToPayload(20);
			AddInt24ToPayload(0);
			AddInt24ToPayload(OtoFlexUnitMicroMho);
			AddInt24ToPayload(OtoFlexUnitMicroMho);
			AddInt24ToPayload(2);
			AddInt24ToPayload(ReflexSignalTypePureTone4000Hz); 
			AddInt24ToPayload(1);

		    // The zero fields still take their slots, so the stimulus block after them lands at
		    // its expected position.
		    AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);
            AddInt24ToPayload(0);

            //BAEStimulus_str 15
            AddInt24ToPayload(95);
			AddInt24ToPayload(95);
			AddInt24ToPayload(10);
			AddInt24ToPayload(0); 
			AddInt24ToPayload(1000); 

			//BAEBasicConditionSet_str 19
		    AddInt24ToPayload(_reflexDecayDeviceSettings.ProbeToneFrequency);
			AddInt24ToPayload(20);
			AddInt24ToPayload(0);
			AddInt24ToPayload(1);
		    // Decay timings get the same ×1000 scaling and truncation as the screening block.
		    AddInt24ToPayload((long) (_reflexDecayDeviceSettings.PreTime * 1000));
		    AddInt24ToPayload((long) (_reflexDecayDeviceSettings.StimTime * 1000));
		    AddInt24ToPayload((long) (_reflexDecayDeviceSettings.PostTime * 1000));
			AddInt24ToPayload(2);
			AddInt24ToPayload(0);
            // Both ears' output codes come from DeviceStimulusOutputs[0] alone, converted once for
            // the right ear and once for the left, so the collection needs at least one entry.
            AddInt24ToPayload(OTOFlexConverter.Convert(EarSideOtoFlex.EarSide.Right, _reflexDecayDeviceSettings.DeviceStimulusOutputs[0]));
            AddInt24ToPayload(OTOFlexConverter.Convert(EarSideOtoFlex.EarSide.Left, _reflexDecayDeviceSettings.DeviceStimulusOutputs[0]));
            AddInt24ToPayload(90);
			AddInt24ToPayload(95);
			AddInt24ToPayload(114);
			AddInt24ToPayload(2);
			AddInt24ToPayload(1);

			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);

			//BAEStimulus_str 15
			AddInt24ToPayload(50);
			AddInt24ToPayload(0);
			AddInt24ToPayload(1000);
			AddInt24ToPayload(5000);

			//BAEBasicConditionSet_str 19
		    AddInt24ToPayload(_reflexThresholdDeviceSettings.ProbeToneFrequency);
			AddInt24ToPayload(20);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
		    AddInt24ToPayload((long) (_reflexThresholdDeviceSettings.PreTime * 1000));
		    AddInt24ToPayload((long) (_reflexThresholdDeviceSettings.StimTime * 1000));
		    AddInt24ToPayload((long) (_reflexThresholdDeviceSettings.PostTime * 1000));
			AddInt24ToPayload(20);
			AddInt24ToPayload(0);
			AddInt24ToPayload(OtoFlexUnitMicroMho);
			AddInt24ToPayload(OtoFlexUnitMicroMho);
			AddInt24ToPayload(2);
		    AddInt24ToPayload(ReflexSignalTypePureTone4000Hz);
			AddInt24ToPayload(1);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);

			//BAEStimulus_str 15
			AddInt24ToPayload(80);
			AddInt24ToPayload(105);
			AddInt24ToPayload(5);
			AddInt24ToPayload(3);
			AddInt24ToPayload(300);
			AddInt24ToPayload(2);
			AddInt24ToPayload(0);
			AddInt24ToPayload(70);
			AddInt24ToPayload(50);
			AddInt24ToPayload(100);
			AddInt24ToPayload(110);
			AddInt24ToPayload(120);
			AddInt24ToPayload(0);

			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);
			AddInt24ToPayload(0);

			AddInt24ToPayload(50);
			AddInt24ToPayload(1);
			AddInt24ToPayload(-400);
			AddInt24ToPayload(400);

			// BuildCommand wraps the accumulated payload as a "PTM" command packet. ProcessReply
			// is not overridden, so replies get only the base handling.
			return BuildCommand("PTM", PacketType.Cmd);;
		}
	}
}
