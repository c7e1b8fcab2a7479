/*
 * Supplies DpOae normative data per language, with CreateLanguage building each language entry as
 * a NormDataOneLanguageDpOae that shares this collection's configuration and client type.
 */
using BriteMex.Plugin.Oae.Common.Types;
using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {
   /// <summary>
   /// Provides the normative data for the DpOae test.
   /// </summary>
   public class NormDataCollectionDpOae: NormDataCollectionBase {
      public NormDataCollectionDpOae() { }
      public NormDataCollectionDpOae(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler) : base( configuration, clientType, parentNotificationHandler ) { }

      protected internal override NormDataOneLanguageBase CreateLanguage(string language) {
         // The new entry gets a null notification handler, and the object initializer, which runs
         // after the constructor, sets Index from GetLanguageIx for the given code and stores the
         // code itself.
         return new NormDataOneLanguageDpOae(configuration, clientType, null) {
            Index = GetLanguageIx( language ),
            LanguageCode = language
         };
      }


      public override object Clone() { return Clone<NormDataCollectionDpOae>( this ); }
   }
}
