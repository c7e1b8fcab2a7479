/*
 * Rebuilds the ETFP result table from a test's tube openings. Positive and negative openings are
 * each sorted by time and placed side by side, so row i shows the i-th positive and the i-th
 * negative opening, with headers numbered from 1. Every call clears the rows first and then writes
 * at least four, so a null test gives four rows with headers only.
 */
#region Using Statements
using System;
using System.Linq;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.UIElements.ETFP;
#endregion

namespace IxbeVel.Immittance.Presentation.ETFP
{
    public class ETFPResultUpdater
    {
        private ETFPResultTableVM _resultTableVm;

        public ETFPResultUpdater(ETFPResultTableVM resultTableVm)
        {
            _resultTableVm = resultTableVm;
        }

        public ETFPResultTableVM ResultTableVm
        {
            get { return _resultTableVm; }
        } 

        public void Update(IETFPTest test)
        {            
            var objPositiveOpenings = new ETFPTubeOpening[] {};
            var objNegativeOpenings = new ETFPTubeOpening[] {};

            ResultTableVm.Results.Clear();

            if(test != null)
            {
                objPositiveOpenings = test.TubeOpenings.Where(o => o.IsPositive).OrderBy(p => p.Time).ToArray();
                // Negatives are chosen by IsNegative rather than by not being positive, so an
                // opening with neither flag set appears in no row.
                objNegativeOpenings = test.TubeOpenings.Where(o => o.IsNegative).OrderBy(p => p.Time).ToArray();   
            }

            //At least 4 results should be displayed in table
            int numRows = Math.Max(Math.Max(objPositiveOpenings.Length, objNegativeOpenings.Length), 4);
            
            // With 2 positive and 5 negative openings, numRows is 5, and in rows 3 to 5 the
            // positive cells are never assigned.
            for (var i = 0; i < numRows; i++)
            {
                var etfpResultColumnVm = new ETFPResultColumnVM();

                etfpResultColumnVm.OpenHeaderText = string.Format("{0}{1}", StringResource.ETFPOpenPrefix, i + 1);
                etfpResultColumnVm.CloseHeaderText = string.Format("{0}{1}", StringResource.ETFPClosePrefix, i + 1);


                if (i < objPositiveOpenings.Length)
                {
                    var objPositiveOpen = objPositiveOpenings[i];

                    // Pressures are printed with format F0 in the current culture, so 123.6 shows
                    // as 124. A missing point or a NaN pressure shows as an empty string.
                    etfpResultColumnVm.PositiveOpenText = (objPositiveOpen.Open.HasValue && !Double.IsNaN(objPositiveOpen.Open.Value.Pressure)) ? objPositiveOpen.Open.Value.Pressure.ToString("F0") : "";
                    etfpResultColumnVm.PositiveCloseText = (objPositiveOpen.Close.HasValue && !Double.IsNaN(objPositiveOpen.Close.Value.Pressure)) ? objPositiveOpen.Close.Value.Pressure.ToString("F0") : "";
                }

                if (i < objNegativeOpenings.Length)
                {
                    var objNegativeOpen = objNegativeOpenings[i];
                    
                    etfpResultColumnVm.NegativeOpenText = (objNegativeOpen.Open.HasValue && !Double.IsNaN(objNegativeOpen.Open.Value.Pressure)) ? objNegativeOpen.Open.Value.Pressure.ToString("F0") : "";
                    etfpResultColumnVm.NegativeCloseText = (objNegativeOpen.Close.HasValue && !Double.IsNaN(objNegativeOpen.Close.Value.Pressure)) ? objNegativeOpen.Close.Value.Pressure.ToString("F0") : "";
                }        

                ResultTableVm.Results.Add(etfpResultColumnVm);                        
            }
        }
    }
}
