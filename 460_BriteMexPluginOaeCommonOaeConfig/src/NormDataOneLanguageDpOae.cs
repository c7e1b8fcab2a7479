/*
 * Holds one language's DpOae normative data as a list of string and NormativeData pairs, and
 * reports the specifier "DpOae".
 */
using BriteMex.Plugin.Oae.Common.Types;
using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {
   public class NormDataOneLanguageDpOae: NormDataOneLanguageBase {
      public NormDataOneLanguageDpOae() { }
      public NormDataOneLanguageDpOae(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler) : base( configuration, clientType, parentNotificationHandler ) { }

      protected internal override string SpecifierString { get { return "DpOae"; } }


      /// <summary>
      /// Overridden only to attach the DpOae PropertyId; get and set pass straight through to the
      /// base, so the list itself is still stored by the base.
      /// </summary>
      [PropertyId( ConfigurationId.DpOaeNormData_NormDatas )]
      public override List<Tuple<string, NormativeData>> NormDatas {
         get { return base.NormDatas; }
         set { base.NormDatas = value; }
      }


      public override object Clone() { return Clone<NormDataOneLanguageDpOae>( this ); }
   }
}
