using System.Collections.Generic;
using System.Linq;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Hit.HitFreeStyle
{
    /// <summary>
    /// The I/O graph of the free-style screen and its printout (252): input level on the x axis,
    /// output level on the y axis, one curve per free-style I/O measurement.
    /// </summary>
    public static class FreeStyleIOGraphHelper
    {
        /// <summary>
        /// Grid steps of 10 and 5, as the standard test's I/O graph.
        /// </summary>
        public static XyGraphFixedRatio CreateIOGraph(double inputMin, double inputMax, double outputMin, double outputMax)
        {
            return new XyGraphFixedRatio(string.Empty, inputMin, inputMax, outputMin, outputMax, 10.0, 5.0)
            {
                XUnit = StringResource.InputSPL,
                YUnit = StringResource.OutputSPL
            };
        }

        /// <summary>
        /// Measurements without an I/O curve are skipped; an empty list clears the graph.
        /// </summary>
        public static void DisplayGraph(XyGraphFixedRatio graph, IEnumerable<FreeStyleMeasurement> measurements)
        {
            graph.DisplayGraph(measurements
                .Where(m => m != null && m.IoCurve != null)
                .Select(m => m.IoCurve.Select(p => new SymbolPoint(p.Input, p.Output)).ToList())
                .ToList());
        }
    }
}
