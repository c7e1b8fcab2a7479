using System;
using System.Linq;
using NorsaVel.BinarySerializer;
using Bekesy = BriteMex.Data.Audiogram.Aud200_8.Bekesy;
using BekesyCurve = BriteMex.Data.Audiogram.Aud200_8.BekesyCurve;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// The Bekesy curves of one session (one per side, presentation and frequency update method);
    /// stored as the Aud200_8 Bekesy record.
    /// </summary>
    public class BekesyTestData : ICloneable
    {
        public BekesyTestData()
        {
            Curves = new VarList<BekesyCurve>();
        }

        public BekesyTestData(Bekesy bekesy) : this()
        {
            if (bekesy != null && bekesy.Curves != null)
                Curves = (VarList<BekesyCurve>)bekesy.Curves.Clone();
        }

        public VarList<BekesyCurve> Curves { get; private set; }

        public bool IsEmpty { get { return Curves.All(curve => curve.GetNumberOfPoints() == 0); } }

        /// <summary>The most points recorded at one frequency in any curve.</summary>
        public int GetHighestFrequencyCount()
        {
            return Curves.SelectMany(curve => curve.Curve.GroupBy(point => point.Freq).Select(g => g.Count()))
                .DefaultIfEmpty(0).Max();
        }

        public Bekesy ToExternalFormat()
        {
            return new Bekesy { Curves = (VarList<BekesyCurve>)Curves.Clone() };
        }

        public object Clone()
        {
            return new BekesyTestData(ToExternalFormat());
        }
    }
}
