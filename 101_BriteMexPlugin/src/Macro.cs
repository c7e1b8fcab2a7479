using System;
using System.Xml.Serialization;
using System.Collections.Generic;
namespace BriteMex.Plugin
{
    /// <summary>
    /// Macro recording- and play back class for test modalities.
    /// </summary>
    [XmlType(Namespace = Macro.NameSpace)]
    public class Macro : MarshalByRefObject
    {
        /// <summary>
        /// Shared XML namespace for Macro and MacroStepCollection. Changing it changes the
        /// serialized element names, so existing macro XML would no longer map onto these types.
        /// </summary>
        internal const string NameSpace = "urn:schemas-jaldera-com:plugin";

        /// <summary> Setter and getter for steps. Steps are used for macro recording and playback. </summary>
        public MacroStepCollection Steps
        {
            // Macro derives from MarshalByRefObject, so across application-domain boundaries it is
            // used through a proxy rather than copied.
            get;
            set;
        }

        /// <summary> Setter and getter for macro name. </summary>
        [XmlAttribute]
        public String Name
        {
            get;
            set;
        }

        /// <summary> Setter and getter for macro description. </summary>
        [XmlAttribute]
        public String Description
        {
            get;
            set;
        }

        /// <summary> Initializes a new macro with an empty step collection. </summary>
        public Macro()
        {
            // A newly built macro starts with an empty Steps, never null.
            Steps = new MacroStepCollection();
        }
    }

    /// <summary>
    /// Generic List of MacroSteps for Test Modality use. Uses the Step object [XmlInclude] to store casted object info.
    /// </summary>
    [XmlType(Namespace = Macro.NameSpace)]
    public class MacroStepCollection : List<MacroStep>
    {
        /// <summary>
        /// Initiailzies a new, empty instance of the MacroStepCollection Class.
        /// </summary>
        public MacroStepCollection()
        {
        }
    }
}
