/*
 * After a tone point is stored, moves the audiometer to the next frequency in a configured list
 * and sets a level for it. FindNextPoint chooses the target frequency from the shift mode and the
 * frequency list for the test type and transducer. GetDataPointStored looks for a point already
 * stored at that frequency in a matching audiogram. Execute checks device and modality state and
 * builds fresh settings with the new frequency on both channels. getLevelToSet derives the level
 * from the configured level shift and caps it at MaxLevel.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    class FrequencyChangeOnStoreCommand: ServiceCommand
    {
        /// <summary>
        /// getLevelToSet caps levels at this value and does not clamp low levels.
        /// </summary>
        private const short MaxLevel = 800;
        
        public FrequencyChangeOnStoreCommand(AudService service) : base(service) {}
        
        //Try to find datapoint that has been stored.
        private TonePoint GetDataPointStored(IMeasCond measCond, int newFreq)
        {
            // Scans the tone audiograms for one with the same measurement type and both
            // conditions. The first such graph whose output also matches decides the result: a
            // clone of its first point at newFreq on either channel, or null, without checking
            // further graphs.
            var stimSource = MeasCondHelper.GetStimulusOutput(measCond);
            var measType = measCond.ToneMeasurementType;
                
            foreach (var tmp in service.Audiogram.Tone.Audiograms.Values)
            {
                var graph = (ToneAudiogramData)tmp;
                if (graph.MeasCond.ToneMeasurementType == measType && 
                    graph.MeasCond.Condition1 == measCond.Condition1 &&
                    graph.MeasCond.Condition2 == measCond.Condition2)
                {
                    // && binds tighter than ||, so bone and free-field outputs must equal the
                    // stimulus output, while air outputs only need the same routing selection.
                    if ((MeasCondHelper.IsBone(stimSource) || MeasCondHelper.IsFreeField(stimSource)) && 
                        graph.MeasCond.SignalOutput1 == stimSource ||
                        MeasCondHelper.IsAir(stimSource) && 
                        MeasCondHelper.GetRoutingSelection(graph.MeasCond.SignalOutput1.Value) ==
                        MeasCondHelper.GetRoutingSelection(stimSource))
                    {
                        foreach (var tonePoint in graph.Curve.Values)
                        {
                            if ((tonePoint.Freq1 == newFreq || 
                                 tonePoint.Freq2 == newFreq))
                            {
                                // The point is cloned so that FindNextPoint can clear sentinel
                                // intensities without changing the stored curve.
                                return (TonePoint)tonePoint.Clone();
                            }
                        }
                        return null;
                    }
                }
            }
            return null;
        }

        //Try to find next frequency to move to.
        private TonePoint FindNextPoint()
        {
            // Returns null when shifting on store is off for the test type, or when the current
            // frequency is not among the alternatives. Threshold and MCL share one setting; UCL
            // has its own.
            IMeasurementSettings measSettings;
            service.Audiometer.GetMeasurementSettings(out measSettings);

            var actualFrequency = measSettings.TonePoint.Freq1;
            var measType = measSettings.MeasCond.ToneMeasurementType;

            if ((measType == ToneMeasurementType.AtThreshold || 
                 measType == ToneMeasurementType.MostComfortableLevel) &&
                service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeThrMcl.FrequencyShiftOnStore == FrequencyShiftOnStore.NoShift || 
                measType == ToneMeasurementType.UncomfortableLevel &&
                service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeUcl.FrequencyShiftOnStore == FrequencyShiftOnStore.NoShift)
            {
                return null;
            }

            // In MoveHighestFrContinue mode, 1000 is the pivot: frequencies above it are walked
            // upwards and those below it downwards. In any other mode the walk always goes up and
            // wraps around.
            bool singleDirection = (measType == ToneMeasurementType.AtThreshold ||
                measType == ToneMeasurementType.MostComfortableLevel) &&
                service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeThrMcl.FrequencyShiftOnStore == FrequencyShiftOnStore.MoveHighestFrContinue ||
                measType == ToneMeasurementType.UncomfortableLevel &&
                service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeUcl.FrequencyShiftOnStore == FrequencyShiftOnStore.MoveHighestFrContinue;

            bool higher;
            if (!singleDirection)
            {
                higher = true;
            }
            else
            {
                if (actualFrequency < 1000)
                {
                    higher = false;
                }
                else
                {
                    if (actualFrequency > 1000)
                    {
                        higher = true;
                    }
                    else
                    {
                        // At exactly 1000, the previous frequency sets the direction: coming from
                        // 1000 or below goes up, and coming from above goes down.
                        higher = service.Configuration.RuntimeState.LastFrequency <= 1000;
                    }
                }
            }

            var freqAlternatives = new List<short>();
            ObjectInterfaceSortedList<int, ReadOnlyValue<bool>, IReadOnlyValue<bool>> freqList;
            // The list is chosen by transducer (bone, free field, otherwise air) and by test type
            // (threshold/MCL or UCL).
            if (MeasCondHelper.IsBone(measSettings.MeasCond))
            {
                freqList = measType == ToneMeasurementType.AtThreshold ||
                    measType == ToneMeasurementType.MostComfortableLevel
                               ? service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeThrMcl.BcFreqList
                               : service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeUcl.BcFreqList;
            }
            else if (MeasCondHelper.IsFreeField(measSettings.MeasCond))
            {
                freqList = measType == ToneMeasurementType.AtThreshold ||
                    measType == ToneMeasurementType.MostComfortableLevel
                               ? service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeThrMcl.SfFreqList
                               : service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeUcl.SfFreqList;
            }
            else
            {
                freqList = measType == ToneMeasurementType.AtThreshold ||
                    measType == ToneMeasurementType.MostComfortableLevel
                               ? service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeThrMcl.AcFreqList
                               : service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeUcl.AcFreqList;
            }

            int actualFrIndex = -1;
            for (int i = 0; i < freqList.Count; i++)
            {
                short freqKey = (short) freqList.Keys[i];
                // An entry qualifies when it is enabled and the device accepts it unchanged. It
                // also qualifies when it equals the current frequency on the stimulus channel,
                // which keeps the current frequency in the list even if it is disabled.
                if (freqList[(int) freqKey].Value && freqKey == measSettings.FindNearestValidFrequency(freqKey) || 
                    (MeasCondHelper.GetStimulusChannel(measSettings.MeasCond) == Channel.Ch1 ? 
                    freqKey == measSettings.TonePoint.Freq1 :
                    freqKey == measSettings.TonePoint.Freq2))
                {
                    freqAlternatives.Add(freqKey);
                    if (freqKey == actualFrequency)
                    {
                        actualFrIndex = freqAlternatives.Count-1;
                    }    
                }
            }
            
            if(actualFrIndex == -1)
                return null;

            // When 1000 is the lowest or highest alternative, the direction is forced so the walk
            // can move away from it.
            if (actualFrIndex == 0 && freqAlternatives[actualFrIndex] == 1000)
            {
                higher = true;
            }
            else if ((actualFrIndex == freqAlternatives.Count - 1 && freqAlternatives[actualFrIndex] == 1000))
            {
                higher = false;
            }


            int newFreqIndex;
            int crossingoverFreq;

            // Example in single-direction mode with alternatives 250, 500, 1000, 2000, 4000: 2000
            // goes to 4000, and 4000 has no successor so it returns to 1000. 500 goes to 250, and
            // 250 falls back to 1000. In the other modes, 4000 wraps to 250.
            if (higher)
            {
                newFreqIndex = actualFrIndex + 1;
                if (newFreqIndex < freqAlternatives.Count)
                {
                    crossingoverFreq = freqAlternatives[newFreqIndex];
                }
                else
                {
                    crossingoverFreq = singleDirection ? 1000 : freqAlternatives[0];
                }
            }
            else
            {
                newFreqIndex = actualFrIndex - 1;

                crossingoverFreq = newFreqIndex >= 0 ? freqAlternatives[newFreqIndex] : 1000;
            }

            TonePoint newPoint = GetDataPointStored(measSettings.MeasCond, crossingoverFreq);

            // When nothing is stored at the target frequency, the current tone point is copied
            // with only Freq1 changed.
            if (newPoint == null)
            {
                newPoint = new TonePoint(measSettings.TonePoint);
                newPoint.Freq1 = (short)crossingoverFreq;
            }
            else
            {

                // A stored intensity of -32767 is replaced by null on the returned copy.
                if (newPoint.Intensity1 == -32767)
                    newPoint.Intensity1 = null;

                if (newPoint.Intensity2 == -32767)
                    newPoint.Intensity2 = null;
            }

            return newPoint;
        }


        public override void Execute()
        {
            // Nothing happens unless the audiometer is connected and controllable and the tone
            // modality is active; manual entry also stops it.
            if(!service.Audiometer.Connected ||
               !service.Audiometer.DeviceCapabilities.CanBeControlled ||
               service.ActiveTestModality.TestModality != TM.Tone)
                return;

            if (service.Configuration.GeneralMeasurementSettings.ManualEntry)
                return;

            TonePoint newPoint = FindNextPoint();

            if(newPoint == null)
                return;


            IMeasurementSettings measSettings;
            service.Audiometer.GetMeasurementSettings(out measSettings);
            var measCond = measSettings.MeasCond;

            // getLevelToSet only checks whether this stored point exists; the level itself is read
            // from newPoint.
            var point = GetDataPointStored(measCond, newPoint.Freq1.Value);

            //Do not set level if not noise measurement.
            if(!MeasCondHelper.IsChannel1Noise(measSettings.MeasCond, measSettings.TonePoint.Intensity1) && !MeasCondHelper.IsChannel2Noise(measSettings.MeasCond, measSettings.TonePoint.Intensity2))
                return;

            // The noise check above returns before anything is sent, so when neither channel
            // carries noise, neither frequency nor level changes.
            MeasurementSettings newSettings = new MeasurementSettings(false);
            //Set new frequency
            newSettings.TonePoint.Freq2 = newSettings.TonePoint.Freq1 = newPoint.Freq1;

            //Set new level

            var stimChannel = service.Audiometer.GetStimulusChannel();
            // UCL uses its own level shift setting; every other test type uses the threshold/MCL
            // one.
            LevelShiftOnStoreChange change = new LevelShiftOnStoreChange(measCond.ToneMeasurementType == ToneMeasurementType.UncomfortableLevel ?
                                                                         service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeUcl.LevelShiftOnStore :
                                                                         service.Configuration.ToneMeasurementSettings.FrequencyShift.TestTypeThrMcl.LevelShiftOnStore);

            // The level goes only to the stimulus channel, while both frequencies were set to the
            // same value.
            short level = getLevelToSet(newPoint, measSettings, point, stimChannel, change);
            
            if (stimChannel == Channel.Ch1)
            {
                newSettings.TonePoint.Intensity1 = level;
            }
            else
            {
                newSettings.TonePoint.Intensity2 = level;
            }

            // Old and new frequencies for both channels are passed so that FrequencyChange can
            // fill newSettings before it is sent.
            FrequencyChange.SetFrequencyAndWarble(newSettings, service.Configuration, measSettings.TonePoint.Freq1,
                                                  newSettings.TonePoint.Freq1.Value, measSettings.TonePoint.Freq2, newSettings.TonePoint.Freq2.Value);

            service.Audiometer.SetMeasurementSettings(newSettings);
        }

        private static short getLevelToSet(TonePoint newPoint, IMeasurementSettings currentMeasSettings, TonePoint point, Channel stimChannel, LevelShiftOnStoreChange change)
        {
            short levelToSet;
            // In Specified mode, change.Level is the absolute level. Otherwise it is an offset
            // added to the stored point's Intensity1, or, when nothing is stored, to the current
            // intensity on the stimulus channel. Example: current 300, offset 100, nothing stored
            // gives 400; a result of 850 is capped at 800.
            if(change.LevelChange == LevelChange.Specified)
            {
                levelToSet = change.Level;
            }
            else
            {
                if (point == null)
                {
                    if (stimChannel == Channel.Ch1)
                    {
                        levelToSet = (short)(currentMeasSettings.TonePoint.Intensity1 + change.Level);
                    }
                    else
                    {
                        levelToSet = (short)(currentMeasSettings.TonePoint.Intensity2 + change.Level);
                    }
                }
                else
                {
                    levelToSet = (short) (newPoint.Intensity1 + change.Level);
                }
            }

            if (levelToSet > MaxLevel)
                levelToSet = MaxLevel;

            return levelToSet;
        }
    }
}
