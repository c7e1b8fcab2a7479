namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using IxbeVel.Audiometry.Interface;

    /// <summary>
    /// Keys are not required to be unique; the same condition can be added twice and both pairs are
    /// kept.
    /// </summary>
    [DataContract]
    public class SpeechSymbolDefinitions : List<KeyValuePair<SpeechSymbolCondition, SymbolAppearance>>
    {
        /// <summary>
        /// Convenience overload so collection initializers can pass key and value directly.
        /// </summary>
        public void Add(SpeechSymbolCondition key, SymbolAppearance value)
        {
            // Internally use a List instead of a Dictionary as it seems DataContractSerializer
            // cannot serialize a KeyValuePair instance assigned to a variable declared as an IEnumerable.
            Add(new KeyValuePair<SpeechSymbolCondition, SymbolAppearance>(key, value));
        }
    }
}
