// Stand-in for the native GFXETFPLib type library: the interface of the Jalvetro ETF graph control (as its wrapper calls it) and its events.
namespace GFXETFPLib
{
    using System.Runtime.InteropServices;
    using GraphicElementLib;

    /// <summary>The ETF graph control: axes, curves, titles and results.</summary>
    public interface IJalvetroETFP
    {
        [DispId(1)]
        uint AreaColor { get; set; }
        [DispId(3)]
        uint BgColor { get; set; }
        [DispId(4)]
        int CurveCount { get; set; }
        [DispId(9)]
        string FontFace { get; set; }
        [DispId(10)]
        bool FullFrame { get; set; }
        [DispId(11)]
        bool InverseYAxis { get; set; }
        [DispId(12)]
        bool LabelFontBold { get; set; }
        [DispId(13)]
        int LabelFontSize { get; set; }
        [DispId(14)]
        uint MajorGridColor { get; set; }
        [DispId(15)]
        TLineStyle MajorStyle { get; set; }
        [DispId(16)]
        int MaxXValue { get; set; }
        [DispId(17)]
        int MaxYValue { get; set; }
        [DispId(18)]
        uint MinorGridColor { get; set; }
        [DispId(19)]
        TLineStyle MinorStyle { get; set; }
        [DispId(20)]
        int MinXValue { get; set; }
        [DispId(21)]
        int MinYValue { get; set; }
        [DispId(24)]
        TLineStyle XAxisStyle { get; set; }
        [DispId(25)]
        TLineStyle YAxisStyle { get; set; }
        [DispId(26)]
        bool ShowXTicks { get; set; }
        [DispId(27)]
        bool ShowYTicks { get; set; }
        [DispId(28)]
        TSide Side { get; set; }
        [DispId(29)]
        string SubTitle { get; set; }
        [DispId(30)]
        bool SubTitleFontBold { get; set; }
        [DispId(31)]
        int SubTitleFontSize { get; set; }
        [DispId(32)]
        uint TextColor { get; set; }
        [DispId(33)]
        bool TickFontBold { get; set; }
        [DispId(34)]
        int TickFontSize { get; set; }
        [DispId(35)]
        bool TicksAtTop { get; set; }
        [DispId(36)]
        string Title { get; set; }
        [DispId(37)]
        TAlignH TitleAlign { get; set; }
        [DispId(38)]
        bool TitleFontBold { get; set; }
        [DispId(39)]
        int TitleFontSize { get; set; }
        [DispId(40)]
        uint XAxisColor { get; set; }
        [DispId(41)]
        string XAxisLegend { get; set; }
        [DispId(42)]
        uint YAxisColor { get; set; }
        [DispId(43)]
        string YAxisLegend { get; set; }
        [DispId(46)]
        bool YAxisLabels { get; set; }
        [DispId(47)]
        int HighlightedGraph { get; set; }
        [DispId(48)]
        bool XAxisLabels { get; set; }
        [DispId(49)]
        bool XLabelsAtZero { get; set; }
        [DispId(50)]
        int StepSizeY { get; set; }
        [DispId(51)]
        int DivisorY { get; set; }
        [DispId(52)]
        float CurveMultY { get; set; }
        [DispId(53)]
        int DecimalsY { get; set; }
        [DispId(55)]
        int StepSizeX { get; set; }
        [DispId(56)]
        int DivisorX { get; set; }
        [DispId(62)]
        uint ResultLineColor { get; set; }
        [DispId(63)]
        int ResultLineHighlight { get; set; }
        void GetCurveRange(out int xmin, out int xmax, out int ymin, out int ymax);
        void UpdateETFPCurve(ref object pCurve, string bstrCurveStructGUID);
        tagSAFEARRAY Results { get; }
        int get_CurveSize(int curve);
        void set_CurveSize(int curve, int pVal);
        uint get_CurveColor(int curve);
        void set_CurveColor(int curve, uint pVal);
        TLineStyle get_CurveStyle(int curve);
        void set_CurveStyle(int curve, TLineStyle pVal);
        void set_CurvePoint(int curve, int point, int x, int y, bool connected, TSymbolType type, int param0);
        void GetMargins(out int left, out int top, out int right, out int bottom);
    }

    /// <summary>Events of the ETF graph control.</summary>
    public interface _IJalvetroETFPEvents
    {
        void MouseLButtonDown(int pressure);
        void MouseMove(int pressure);
        void MouseLButtonUp(int pressure);
        void MouseLeave();
        void MouseDblClick(int pressure);
        void KillFocusETFP();
    }

    /// <summary>The results array the control hands out (a SAFEARRAY descriptor).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagSAFEARRAY
    {
    }
}
