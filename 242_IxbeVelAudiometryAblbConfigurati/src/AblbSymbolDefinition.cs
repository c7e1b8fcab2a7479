/*
 * Keeps ABLB symbol definitions as an ordered list of condition-to-appearance pairs and adds
 * dictionary-style Add and TryGetValue on top of it.
 */
using System.Collections.Generic;
using System.Linq;

using IxbeVel.Audiometry.Interface;
using System.Runtime.Serialization;


namespace IxbeVel.Audiometry.AblbConfigurationModel.Interface
{
    [DataContract]
    public class AblbSymbolDefinition : List<KeyValuePair<AblbSymbolCondition, SymbolAppearance>>
    {
        public  void Add(AblbSymbolCondition key, SymbolAppearance value)
        {
            Add(new KeyValuePair<AblbSymbolCondition, SymbolAppearance>(key, value));
        }

        public bool TryGetValue(AblbSymbolCondition ablbSymbolCondition, out SymbolAppearance appearance)
        {
            try
            {
                // A new dictionary is built on every call, so each lookup walks the whole list; a
                // missing condition, a null one, or two pairs with equal conditions make
                // ToDictionary or the indexer throw, and the catch turns that into false with a
                // null appearance.
                var dictionary = this.ToDictionary
                    (
                        d => d.Key
                    );
                appearance = dictionary[ablbSymbolCondition].Value;
                return true;
            }
            catch (System.Exception)
            {
                appearance = null;
                return false;
            }
        }
    
    }


}
