/*
 * A DataContract list of SpeechTestDefinition entries that adds only an empty constructor to List.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class SpeechTestConfiguration : List<SpeechTestDefinition>
    {
        public SpeechTestConfiguration()
        {
        }
    }
}
