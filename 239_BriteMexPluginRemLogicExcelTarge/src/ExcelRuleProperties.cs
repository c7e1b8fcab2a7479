/*
 * Extends the shared rule properties with a workbook Guid and a file name. Only code in this
 * assembly can construct it or set either value.
 */
using System;

using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;

namespace BriteMex.Plugin.Rem.Logic.ExcelTargetRule
{
    public class ExcelRuleProperties : RuleProperties
    {
        internal ExcelRuleProperties() : base()
        {
        }

        public Guid WorkbookId
        {
            get;
            internal set;
        }

        public string FileName
        {
            get;
            internal set;
        }
    }
}
