namespace BriteMex.Kernel.Data.Types
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Description of MacroStepTypeCollection.
    /// </summary>
    [Serializable()]
    [XmlType("MacroStepTypes")]
    public class MacroStepTypeCollection : List<MacroStepType>
    {}
}
