/*
 * Contract for a spectral response graph tied to one ear. It is set up with a colour per curve id,
 * then fed live curves keyed by int id and historical curves keyed by HistoricalCurveId; each
 * group has its own clear and update calls. Selection, visibility, zoom and axis limits are set
 * through further members.
 */
using System.Collections.Generic;
using System.Windows.Media;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    public interface ITeSeSpectralResponseGraph
    {
        void Initialize(Ear ear, Dictionary<int, SerializableColor> localColorCollection);
        void UpdateCurveColor(int curveId, SerializableColor color);
        void UpdateBorderStroke(Brush brush);
        void SetCurveVisibility(bool[] curveVisibility);
        void SetHistoricalCurveVisibility(Dictionary<HistoricalCurveId, TeSeOaeData> visibleCurves);
        /// <summary>
        /// The flags decide whether stepping follows z-order and whether it runs in reverse.
        /// </summary>
        int GetNextSelectedCurve(bool byZOrder, bool reverse);
        void SetSelectedCurveAndPoint(int selectedCurveIndex, int absolutePointIndex, bool setCurveInForeground = true);
        void SetSelectedHistoricalCurveAndPoint(HistoricalCurveId selectedCurveId, int absolutePointIndex, bool setCurveInForeground = true);
        bool CurveFillOverlayVisible { set; }

        void ClearGraph();
        void UpdateGraph(Dictionary<int, TeSeOaeData> teSeOaeData);
        void UpdateGraph(TeSeOaeData teSeOaeData, int curveId, bool liveCurve);

        void ClearGraphHistorical();
        void UpdateGraphHistorical(Dictionary<HistoricalCurveId, TeSeOaeData> teSeOaeData);

        /// <summary>
        /// By default everything is refreshed; passing true limits it to volatile content.
        /// </summary>
        void Refresh(bool onlyVolatile = false);
        void ResetZoom();
        double XMin { set; }
        double XMax { set; }
        double YMin { set; }
        double YMax { set; }
    }
}
