/*
 * Identifies the measuring method by an id, a name or both, and reports whether either of them is
 * set.
 */
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using System.ComponentModel;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110
{
    public class TLSMethod : IBaseElement
    {  
        [XmlAttribute]
        [DefaultValue(TLSMethodId.Unknown)]
        public TLSMethodId MethodId { get; set; }

        [XmlAttribute]
        [DefaultValue("")]
        [ConstantString(32, System.Runtime.InteropServices.CharSet.Ansi)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        /// <summary>
        /// Starts empty rather than null, so IsValid can read Length on a new instance.
        /// </summary>
        private string name = string.Empty;
  
        public bool IsValid()
        {
            return MethodId != TLSMethodId.Unknown || Name.Length > 0;
        }
    }
}
