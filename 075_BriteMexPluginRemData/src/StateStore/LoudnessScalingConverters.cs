/*
 * Converts an incoming action record into a plugin action that carries loudness-scaling
 * measurement data. The session payload is read from the record's public data and used to fill a
 * LoudnessScalingData, and it is also passed to a format conversion. The filled data is then filed
 * under the left or right ear according to its data type.
 */
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_100;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
    public class LoudnessScalingConverters
    {
        public static IAction FromNoah(NoahAction noahAction)
        {
            // The as cast yields null when the public data is some other type, and that null is
            // passed on unchanged.
            var noahLoudnessScalingSession = noahAction.PublicData as LoudnessScalingSession;
            var loudnessScalingAction = new LoudnessScalingData();
            loudnessScalingAction.FromNoah(noahAction.ActionData, noahLoudnessScalingSession);

            // b2b data converted from Noah1.0x to 1.1x is needed to pass voicing info to TK8
            BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingSession.FromFormat1XX_X(noahLoudnessScalingSession);

            var lsDataSetpair = new LoudnessScalingDataSetPair();
            // These are two independent checks, so a data type that is neither left nor right
            // leaves both ear lists empty, and an Action is still returned.
            if (loudnessScalingAction.ActionStatus.DataType.Equals(DataType.LoudnessScalingLeft))
            {
                lsDataSetpair[EarStates.Left].Add(loudnessScalingAction);
            }

            if (loudnessScalingAction.ActionStatus.DataType.Equals(DataType.LoudnessScalingRight))
            {
                lsDataSetpair[EarStates.Right].Add(loudnessScalingAction);
            }

            // The result pairs the original action data with the newly built measurement pair.
            return new Action(noahAction.ActionData, new PluginMeasurementData(lsDataSetpair));
        }
    }
}
