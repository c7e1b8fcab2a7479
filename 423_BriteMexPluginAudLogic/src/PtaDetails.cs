/*
 * Holds one pure-tone average result and, for each ear with air and bone conduction, a dictionary
 * that maps the averaging frequencies to a short value each. The interface and its plain property
 * implementation carry no logic, and every member stays null until something assigns it.
 */
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>The pure-tone averages of both ears and, for the Fletcher average, the frequencies each was taken from.</summary>
    public interface IPtaDetails
    {
        PtaInfo CalculatedPta { get; set; }
        Dictionary<TToneAvgFrequencies, short> LeftAcPtaCalcFrequency { get; set; }
        Dictionary<TToneAvgFrequencies, short> RightAcPtaCalcFrequency { get; set; }
        Dictionary<TToneAvgFrequencies, short> LeftBcPtaCalcFrequency { get; set; }
        Dictionary<TToneAvgFrequencies, short> RightBcPtaCalcFrequency { get; set; }
    }

    public class PtaDetails : IPtaDetails
    {
        public PtaInfo CalculatedPta { get; set; }
        public Dictionary<TToneAvgFrequencies, short> LeftAcPtaCalcFrequency { get; set; }
        public Dictionary<TToneAvgFrequencies, short> RightAcPtaCalcFrequency { get; set; }
        public Dictionary<TToneAvgFrequencies, short> LeftBcPtaCalcFrequency { get; set; }
        public Dictionary<TToneAvgFrequencies, short> RightBcPtaCalcFrequency { get; set; }
    }
}
