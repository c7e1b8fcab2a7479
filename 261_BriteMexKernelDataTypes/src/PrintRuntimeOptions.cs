/*
 * Holds a preliminary-print flag for one print run; Clone returns a shallow MemberwiseClone copy.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Kernel.Data.Types
{
    public class PrintRuntimeOptions : ICloneable
    {
        public bool PreliminaryPrint { get; set; }
        
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
