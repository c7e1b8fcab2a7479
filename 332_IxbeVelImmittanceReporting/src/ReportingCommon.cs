/*
 * Turns a side name into an Ear value, comparing it against the names of the nested side enum.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Reporting
{
    public sealed class ReportingCommon
    {
        public enum ImmittanceReportSide
        {
            Left,
            Right,
            Both
        }

        /// <summary>
        /// The match is exact and case-sensitive, so "Both", "left", null or any other text gives
        /// Ear.None.
        /// </summary>
        internal Ear StringToEar(string s)
        {
            if (s == ImmittanceReportSide.Left.ToString())
            {
                return Ear.Left;
            }
            else if (s == ImmittanceReportSide.Right.ToString())
            {
                return Ear.Right;
            }
            return Ear.None;
        }
    }
}
