/*
 * Holds one plotted point: its X and Y coordinates plus the DpPointResult for that point, all
 * settable after construction; ToString gives "x,y : result" text.
 */
using System;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    public class DpGraphPoint
    {
        public DpGraphPoint(double x, double y, DpPointResult result)
        {
            X = x;
            Y = y;
            Result = result;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public DpPointResult Result { get; set; }


        public override string ToString()
        {
            return String.Format("{0},{1} : {2}", X, Y, Result);
        }
    }

}
