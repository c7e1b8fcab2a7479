/*
 * Ordered list pairing symbol conditions with appearances. Unlike a dictionary, it keeps duplicate
 * conditions and insertion order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
   [CollectionDataContract]
   public class ToneSymbolDefinition : List<KeyValuePair<ToneSymbolCondition, SymbolAppearance>>
   {
      /// <summary>
      /// Wraps key and value into a pair, so collection initializers can pass the two directly.
      /// </summary>
      public void Add(ToneSymbolCondition key, SymbolAppearance value)
      {
         Add(new KeyValuePair<ToneSymbolCondition, SymbolAppearance>(key, value));
      }
   }
}
