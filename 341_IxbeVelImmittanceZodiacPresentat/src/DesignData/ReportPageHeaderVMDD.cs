/*
 * Design-time report page header showing page 1 of 6, a sample serial and the date in short
 * format, taken each time the designer builds it.
 */
using System;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    public class ReportPageHeaderVMDD : ReportPageBaseVM
    {
        public ReportPageHeaderVMDD()
        {
            this.Page = 1;
            this.Pages = 6;
            this.Serial = "27272772727272";
            this.DateString = DateTime.Now.ToShortDateString();
        }
    }
}
