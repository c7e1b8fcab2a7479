/*
 * Paints the MLD result of the current data as a print object by building a temporary MLDGraph on
 * each paint. DrawGraph sizes that graph to the clip rectangle and fills its background. It
 * applies the shared symbol size when general view options exist and hands the graph the MLD curve
 * of the audiogram found in Data. It then renders the graph through the base class and disposes
 * it.
 */
using System;
using System.Windows.Forms;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using UserControl = System.Windows.Forms.UserControl;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// Print object that draws the MLD graph.
    /// </summary>
    public class MLDGraphBase : GraphBase
    {

        private AidedCondition aidedCondition;
        protected AidedCondition AidedCondition
        {
            get
            {
                return aidedCondition;
            }
            set
            {
                aidedCondition = value;
            }
        }

        protected override void DrawGraph(PaintEventArgs e)
        {
            var meas = ServiceUtil.GetAudiogramFrom(Data);
            var mldGraph = new MLDGraph();

            if (mldGraph != null)
            {
                mldGraph.PrintInProgress = true;
                mldGraph.SetBounds(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height);
                mldGraph.DrawBackGroundColor();
                
                // Without instantiated general view options, the graph keeps its own default
                // symbol size.
                if (GeneralViewOptions.IsInstantiated)
                {
                    mldGraph.SymbolHeightInYUnit(GeneralViewOptions.Instance.RelativeSymbolSize);
                }

                // With no audiogram, the graph is still drawn, only without points.
                if (meas != null)
                {
                    mldGraph.MLDPoints = meas.MLDAudiogram.Curve;
                }

                if (mldGraph is IPrintable)
                {
                    DrawToBitmap(e, (mldGraph as IPrintable));
                }
                mldGraph.Dispose();
            }
        }

        protected override void SetValue(string[,] attributes)
        {
            base.SetValue(attributes);
        }

        #region Storage
        public override String OptionsType
        {
            get { return "BriteMex.Plugin.Aud.MLDTest"; }
        }
        #endregion
    }
}
