/*
 * Two Int32SelectorConverter subclasses that differ only in their fixed choices: 80 or 85 for real
 * ear, and 80, 85 or 90 for coupler.
 */
using System.Xml.Serialization;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public class RealEarMPOLevelConverter : Int32SelectorConverter
    {
        protected override int[] SelectableValues { get { return new int[] { 80, 85 }; } }
    }

    public class CouplerMPOLevelConverter : Int32SelectorConverter
    {
        protected override int[] SelectableValues { get { return new int[] { 80, 85, 90 }; } }
    }
}
