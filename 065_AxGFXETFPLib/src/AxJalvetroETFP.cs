/*
 * Hosts a COM ActiveX control in Windows Forms by deriving from AxHost. The control draws curves
 * with axes, grid lines, tick labels and titles. Every wrapped property and method forwards to the
 * IJalvetroETFP interface held in ocx, and converts between System.Drawing.Color and the unsigned
 * OLE color the COM side uses. AxHost first calls AttachInterfaces, which fills ocx from GetOcx,
 * and then CreateSink, which connects an event multicaster through a connection point and keeps
 * the cookie that DetachSink later uses to disconnect. Until ocx is set, every wrapped member
 * throws AxHost.InvalidActiveXStateException naming itself and whether it was a get, a set or a
 * call. Six public events are raised through internal RaiseOn methods, which do nothing when no
 * handler is attached.
 */
using System.Runtime.InteropServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GFXETFPLib;
using GraphicElementLib;

namespace AxGFXETFPLib
{
    /// <summary>
    /// Because of DefaultEvent, double-clicking the control in the designer wires a
    /// MouseLButtonDown handler. The Clsid attribute carries the same class identifier that the
    /// constructor passes to AxHost, written in lower case. DesignTimeVisible(true) lets the
    /// control be placed and seen on a design surface.
    /// </summary>
    [
    DefaultEvent("MouseLButtonDown"),
    AxHost.Clsid("{12bc5d4b-ceb3-42bd-ad3a-bae7def4a9ab}"),
    DesignTimeVisible(true)]
    public class AxJalvetroETFP : AxHost
    {
        /// <summary>
        /// Stays null until AttachInterfaces has cast GetOcx() to IJalvetroETFP. Each property
        /// getter, setter and method below tests this field first, so a failed or not-yet-run
        /// attach shows up as InvalidActiveXStateException rather than a NullReferenceException.
        /// </summary>
        IJalvetroETFP ocx = null;
        /// <summary>
        /// Created in CreateSink with a reference to this control and passed as the sink object to
        /// ConnectionPointCookie. This field keeps it referenced on the managed side for as long as
        /// the connection lasts.
        /// </summary>
        AxJalvetroETFPEventMulticaster eventMulticaster = null;
        /// <summary>
        /// Set only if the ConnectionPointCookie constructor in CreateSink returns normally.
        /// DetachSink calls Disconnect on it. If CreateSink failed, the field stays null and the
        /// exception that Disconnect then raises is caught inside DetachSink.
        /// </summary>
        ConnectionPointCookie cookie = null;
        /// <summary>
        /// This is the DefaultEvent named in the class attributes. It fires only when
        /// RaiseOnMouseLButtonDown is called, and it passes the sender and argument object through
        /// unchanged.
        /// </summary>
        public event _IJalvetroETFPEvents_MouseLButtonDownEventHandler MouseLButtonDown;
        /// <summary>
        /// Raised only through RaiseOnMouseMoveEvent. The argument type comes from the imported
        /// event interface, not from Windows Forms, so it is not the MouseEventArgs of the base
        /// Control.MouseMove event.
        /// </summary>
        public event _IJalvetroETFPEvents_MouseMoveEventHandler MouseMoveEvent;
        public event _IJalvetroETFPEvents_MouseLButtonUpEventHandler MouseLButtonUp;
        /// <summary>
        /// MouseLeaveEvent and KillFocusETFP are plain EventHandler events. Their raise methods
        /// take only a System.EventArgs, so handlers receive no position or button data.
        /// </summary>
        public event EventHandler MouseLeaveEvent;
        public event _IJalvetroETFPEvents_MouseDblClickEventHandler MouseDblClick;
        public event EventHandler KillFocusETFP;
        /// <summary>
        /// Hands AxHost the class identifier string, and AxHost creates the COM object from it.
        /// Until AttachInterfaces then runs successfully, ocx is null and every wrapped member
        /// throws.
        /// </summary>
        public AxJalvetroETFP() : base("12BC5D4B-CEB3-42BD-AD3A-BAE7DEF4A9AB")
        {
        }
        /// <summary>
        /// Hidden keeps the Windows Forms designer from writing this value into generated code, so
        /// a color chosen at design time must be set again at run time. The same holds for every
        /// wrapped property below. ComAliasName marks the COM-side type as UInt32, the unsigned OLE
        /// color that the accessors convert.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1)]
        [ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color AreaColor
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("AreaColor", AxHost.ActiveXInvokeKind.PropertyGet);
                // AxHost.GetColorFromOleColor turns the OLE value into a Color. The low byte holds
                // red, so 0x000000FF comes back as pure red (R=255, G=0, B=0) and 0x00FF0000 as
                // pure blue.
                return GetColorFromOleColor(ocx.AreaColor);
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("AreaColor", AxHost.ActiveXInvokeKind.PropertySet);
                // GetOleColorFromColor goes the other way and drops the alpha channel, because the
                // OLE format has none. Color.FromArgb(128, 255, 0, 0) and opaque red both become
                // 0x000000FF.
                ocx.AreaColor = GetOleColorFromColor(value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(3)]
        [ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color BgColor
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("BgColor", AxHost.ActiveXInvokeKind.PropertyGet);
                // Uses the same conversion as AreaColor. The COM object sees only the unsigned
                // value and never a Color.
                return GetColorFromOleColor(ocx.BgColor);
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("BgColor", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.BgColor = GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// The count is forwarded as given; this wrapper does not check it against zero, negative
        /// values or the per-curve indexes used by get_CurveSize and set_CurvePoint.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(4)]
        public virtual int CurveCount
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("CurveCount", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.CurveCount;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("CurveCount", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.CurveCount = value;
            }
        }

        /// <summary>
        /// The face name string is handed to the COM object unchanged; whether an unknown face is
        /// accepted depends only on the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(9)]
        public virtual string FontFace
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("FontFace", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.FontFace;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("FontFace", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.FontFace = value;
            }
        }

        /// <summary>
        /// Like every bool property here, it is forwarded straight to the interface with no
        /// conversion in this class.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(10)]
        public virtual bool FullFrame
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("FullFrame", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.FullFrame;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("FullFrame", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.FullFrame = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(11)]
        public virtual bool InverseYAxis
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("InverseYAxis", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.InverseYAxis;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("InverseYAxis", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.InverseYAxis = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(12)]
        public virtual bool LabelFontBold
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("LabelFontBold", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.LabelFontBold;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("LabelFontBold", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.LabelFontBold = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(13)]
        public virtual int LabelFontSize
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("LabelFontSize", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.LabelFontSize;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("LabelFontSize", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.LabelFontSize = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(14)]
        [ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color MajorGridColor
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MajorGridColor", AxHost.ActiveXInvokeKind.PropertyGet);
                return GetColorFromOleColor(ocx.MajorGridColor);
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MajorGridColor", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.MajorGridColor = GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// TLineStyle is an enum from the imported type libraries. The value is passed through
        /// without checking that it is a defined member, so a cast integer reaches the control
        /// unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(15)]
        public virtual TLineStyle MajorStyle
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MajorStyle", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.MajorStyle;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MajorStyle", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.MajorStyle = value;
            }
        }

        /// <summary>
        /// MaxXValue, MaxYValue, MinXValue and MinYValue are four independent setters. Nothing here
        /// makes min stay below max, so for example setting MinXValue to 100 while MaxXValue is
        /// still 50 is forwarded as is, and any ordering rule belongs to the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(16)]
        public virtual int MaxXValue
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MaxXValue", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.MaxXValue;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MaxXValue", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.MaxXValue = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(17)]
        public virtual int MaxYValue
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MaxYValue", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.MaxYValue;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MaxYValue", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.MaxYValue = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(18)]
        [ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color MinorGridColor
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MinorGridColor", AxHost.ActiveXInvokeKind.PropertyGet);
                return GetColorFromOleColor(ocx.MinorGridColor);
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MinorGridColor", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.MinorGridColor = GetOleColorFromColor(value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(19)]
        public virtual TLineStyle MinorStyle
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MinorStyle", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.MinorStyle;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MinorStyle", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.MinorStyle = value;
            }
        }

        /// <summary>
        /// Pairs with MaxXValue at DispId 16. The two are separate COM calls, so the control may
        /// see an intermediate state between them when both are changed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(20)]
        public virtual int MinXValue
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MinXValue", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.MinXValue;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MinXValue", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.MinXValue = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(21)]
        public virtual int MinYValue
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MinYValue", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.MinYValue;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("MinYValue", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.MinYValue = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(24)]
        public virtual TLineStyle XAxisStyle
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XAxisStyle", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.XAxisStyle;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XAxisStyle", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.XAxisStyle = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(25)]
        public virtual TLineStyle YAxisStyle
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("YAxisStyle", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.YAxisStyle;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("YAxisStyle", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.YAxisStyle = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(26)]
        public virtual bool ShowXTicks
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("ShowXTicks", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.ShowXTicks;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("ShowXTicks", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.ShowXTicks = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(27)]
        public virtual bool ShowYTicks
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("ShowYTicks", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.ShowYTicks;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("ShowYTicks", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.ShowYTicks = value;
            }
        }

        /// <summary>
        /// TSide is an imported enum, forwarded without range checking like the line style
        /// properties.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(28)]
        public virtual TSide Side
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("Side", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.Side;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("Side", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.Side = value;
            }
        }

        /// <summary>
        /// SubTitle, SubTitleFontBold and SubTitleFontSize are separate properties. The wrapper
        /// does not group them into a Font object, so each one is a separate call to the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(29)]
        public virtual string SubTitle
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("SubTitle", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.SubTitle;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("SubTitle", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.SubTitle = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(30)]
        public virtual bool SubTitleFontBold
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("SubTitleFontBold", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.SubTitleFontBold;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("SubTitleFontBold", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.SubTitleFontBold = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(31)]
        public virtual int SubTitleFontSize
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("SubTitleFontSize", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.SubTitleFontSize;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("SubTitleFontSize", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.SubTitleFontSize = value;
            }
        }

        /// <summary>
        /// Same Color to OLE conversion as the other color properties. A transparent Color loses
        /// its alpha and arrives as its plain RGB value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(32)]
        [ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color TextColor
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TextColor", AxHost.ActiveXInvokeKind.PropertyGet);
                return GetColorFromOleColor(ocx.TextColor);
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TextColor", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.TextColor = GetOleColorFromColor(value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(33)]
        public virtual bool TickFontBold
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TickFontBold", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.TickFontBold;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TickFontBold", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.TickFontBold = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(34)]
        public virtual int TickFontSize
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TickFontSize", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.TickFontSize;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TickFontSize", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.TickFontSize = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(35)]
        public virtual bool TicksAtTop
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TicksAtTop", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.TicksAtTop;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TicksAtTop", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.TicksAtTop = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(36)]
        public virtual string Title
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("Title", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.Title;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("Title", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.Title = value;
            }
        }

        /// <summary>
        /// TAlignH is an imported enum; the value is neither translated nor checked here.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(37)]
        public virtual TAlignH TitleAlign
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TitleAlign", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.TitleAlign;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TitleAlign", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.TitleAlign = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(38)]
        public virtual bool TitleFontBold
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TitleFontBold", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.TitleFontBold;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TitleFontBold", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.TitleFontBold = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(39)]
        public virtual int TitleFontSize
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TitleFontSize", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.TitleFontSize;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("TitleFontSize", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.TitleFontSize = value;
            }
        }

        /// <summary>
        /// XAxisColor and YAxisColor convert in both directions. A value read back compares equal
        /// in RGB to what was set, but not necessarily as the same named Color.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(40)]
        [ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color XAxisColor
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XAxisColor", AxHost.ActiveXInvokeKind.PropertyGet);
                return GetColorFromOleColor(ocx.XAxisColor);
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XAxisColor", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.XAxisColor = GetOleColorFromColor(value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(41)]
        public virtual string XAxisLegend
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XAxisLegend", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.XAxisLegend;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XAxisLegend", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.XAxisLegend = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(42)]
        [ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color YAxisColor
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("YAxisColor", AxHost.ActiveXInvokeKind.PropertyGet);
                return GetColorFromOleColor(ocx.YAxisColor);
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("YAxisColor", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.YAxisColor = GetOleColorFromColor(value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(43)]
        public virtual string YAxisLegend
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("YAxisLegend", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.YAxisLegend;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("YAxisLegend", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.YAxisLegend = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(46)]
        public virtual bool YAxisLabels
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("YAxisLabels", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.YAxisLabels;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("YAxisLabels", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.YAxisLabels = value;
            }
        }

        /// <summary>
        /// The integer is forwarded without checking it against CurveCount; what an index outside
        /// the curves does is decided by the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(47)]
        public virtual int HighlightedGraph
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("HighlightedGraph", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.HighlightedGraph;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("HighlightedGraph", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.HighlightedGraph = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(48)]
        public virtual bool XAxisLabels
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XAxisLabels", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.XAxisLabels;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XAxisLabels", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.XAxisLabels = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(49)]
        public virtual bool XLabelsAtZero
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XLabelsAtZero", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.XLabelsAtZero;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("XLabelsAtZero", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.XLabelsAtZero = value;
            }
        }

        /// <summary>
        /// StepSizeY, DivisorY, CurveMultY and DecimalsY are all forwarded unchanged. In particular
        /// a DivisorY or DivisorX of zero, or a negative DecimalsY, reaches the control without any
        /// check in this class.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(50)]
        public virtual int StepSizeY
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("StepSizeY", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.StepSizeY;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("StepSizeY", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.StepSizeY = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(51)]
        public virtual int DivisorY
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("DivisorY", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.DivisorY;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("DivisorY", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.DivisorY = value;
            }
        }

        /// <summary>
        /// The only float property in the wrapper. Its value crosses to the interface with no
        /// rounding or scaling here.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(52)]
        public virtual float CurveMultY
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("CurveMultY", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.CurveMultY;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("CurveMultY", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.CurveMultY = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(53)]
        public virtual int DecimalsY
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("DecimalsY", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.DecimalsY;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("DecimalsY", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.DecimalsY = value;
            }
        }

        /// <summary>
        /// The X-axis step and divisor mirror the Y-axis pair but use their own DispIds (55 and
        /// 56). Changing one axis does not touch the other.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(55)]
        public virtual int StepSizeX
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("StepSizeX", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.StepSizeX;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("StepSizeX", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.StepSizeX = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(56)]
        public virtual int DivisorX
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("DivisorX", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.DivisorX;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("DivisorX", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.DivisorX = value;
            }
        }

        /// <summary>
        /// Converted like the other colors, so for example Color.Lime, which is RGB 0,255,0, is
        /// sent as 0x0000FF00.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(62)]
        [ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color ResultLineColor
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("ResultLineColor", AxHost.ActiveXInvokeKind.PropertyGet);
                return GetColorFromOleColor(ocx.ResultLineColor);
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("ResultLineColor", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.ResultLineColor = GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Despite the similar name, this is a plain int and gets no color conversion.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(63)]
        public virtual int ResultLineHighlight
        {
            get
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("ResultLineHighlight", AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.ResultLineHighlight;
            }
            set
            {
                if (ocx == null)
                    throw new AxHost.InvalidActiveXStateException("ResultLineHighlight", AxHost.ActiveXInvokeKind.PropertySet);
                ocx.ResultLineHighlight = value;
            }
        }

        /// <summary>
        /// All four out values come from a single COM call, so they describe one state of the
        /// control. If ocx is null, the exception is thrown before any of them is assigned.
        /// </summary>
        public virtual void GetCurveRange(out int xmin, out int xmax, out int ymin, out int ymax)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("GetCurveRange", AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.GetCurveRange(out xmin, out xmax, out ymin, out ymax);
        }

        /// <summary>
        /// pCurve is passed by ref, so any object the control puts back into it is seen by the
        /// caller after the call. The GUID string is forwarded as text and is not parsed or checked
        /// here.
        /// </summary>
        public virtual void UpdateETFPCurve(ref object pCurve, string bstrCurveStructGUID)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("UpdateETFPCurve", AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.UpdateETFPCurve(ref pCurve, bstrCurveStructGUID);
        }

        /// <summary>
        /// Reads the Results property once and returns the raw tagSAFEARRAY structure. No copy into
        /// a managed array happens here, so reading the elements is up to the caller.
        /// </summary>
        public virtual tagSAFEARRAY get_Results()
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("get_Results", AxHost.ActiveXInvokeKind.MethodInvoke);
            tagSAFEARRAY pvRet = ocx.Results;
            return pvRet;
        }

        /// <summary>
        /// The COM indexed property CurveSize appears as a get_/set_ method pair, because C# cannot
        /// declare a named indexed property. The curve index is forwarded without a range check.
        /// </summary>
        public virtual int get_CurveSize(int curve)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("get_CurveSize", AxHost.ActiveXInvokeKind.MethodInvoke);
            int pVal = ocx.get_CurveSize(curve);
            return pVal;
        }

        /// <summary>
        /// Pairs with get_CurveSize. Whether the value set is the one later read back depends only
        /// on the control.
        /// </summary>
        public virtual void set_CurveSize(int curve, int pVal)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("set_CurveSize", AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.set_CurveSize(curve, pVal);
        }

        /// <summary>
        /// Reads the raw unsigned OLE color for one curve and converts it, so callers get a Color
        /// even though set_CurveColor takes a uint.
        /// </summary>
        public virtual System.Drawing.Color get_CurveColor(int curve)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("get_CurveColor", AxHost.ActiveXInvokeKind.MethodInvoke);
            uint pVal;
            pVal = ocx.get_CurveColor(curve);
            return GetColorFromOleColor(pVal);
        }

        /// <summary>
        /// Takes the raw OLE value, not a Color, so the caller must supply red in the low byte.
        /// Color.ToArgb is not that format: ToArgb of pure red is 0xFFFF0000, while the OLE form is
        /// 0x000000FF.
        /// </summary>
        public virtual void set_CurveColor(int curve, uint pVal)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("set_CurveColor", AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.set_CurveColor(curve, pVal);
        }

        /// <summary>
        /// The curve line style is read per index and returned as the imported enum without
        /// conversion.
        /// </summary>
        public virtual TLineStyle get_CurveStyle(int curve)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("get_CurveStyle", AxHost.ActiveXInvokeKind.MethodInvoke);
            TLineStyle pVal = ocx.get_CurveStyle(curve);
            return pVal;
        }

        /// <summary>
        /// The TLineStyle value for the given curve index is forwarded without any check.
        /// </summary>
        public virtual void set_CurveStyle(int curve, TLineStyle pVal)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("set_CurveStyle", AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.set_CurveStyle(curve, pVal);
        }

        /// <summary>
        /// All seven arguments are forwarded in their declared order in one call: curve index,
        /// point index, x and y, the connected flag, the symbol type and param0. Nothing here
        /// checks the indexes against CurveCount or get_CurveSize.
        /// </summary>
        public virtual void set_CurvePoint(int curve, int point, int x, int y, bool connected, TSymbolType type, int param0)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("set_CurvePoint", AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.set_CurvePoint(curve, point, x, y, connected, type, param0);
        }
        /// <summary>
        /// Fills the four margins from a single COM call. As with GetCurveRange, a null ocx throws
        /// before any out value is assigned.
        /// </summary>
        public virtual void GetMargins(out int left, out int top, out int right, out int bottom)
        {
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("GetMargins", AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.GetMargins(out left, out top, out right, out bottom);
        }

        /// <summary>
        /// AxHost calls this after AttachInterfaces, so ocx is normally set by now. Any exception,
        /// including one caused by a null ocx or a missing connection point, is caught and ignored.
        /// The control then still works, but none of the six events ever fires.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                // The multicaster must exist before the cookie, because ConnectionPointCookie
                // registers it with the control's _IJalvetroETFPEvents connection point while
                // being constructed.
                eventMulticaster = new AxJalvetroETFPEventMulticaster(this);
                // The cookie holds the advise connection between the control's
                // _IJalvetroETFPEvents source and the multicaster; DetachSink later uses it to
                // disconnect.
                cookie = new ConnectionPointCookie(ocx, eventMulticaster, typeof(_IJalvetroETFPEvents));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Breaking the connection here stops the COM control from calling back into the
        /// multicaster once AxHost tears down the control. Exceptions are swallowed, so a cookie
        /// that was never set does not stop teardown.
        /// </summary>
        protected override void DetachSink()
        {
            // Detach the event sink.
            try
            {
                // This uses the cookie that CreateSink stored; a null cookie throws here, and the
                // catch below absorbs that exception.
                cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        protected override void AttachInterfaces()
        {
            // Get a reference to the underlying interface(s)
            // implemented by this ActiveX control through
            // the AxHost.GetOcx() method and store it in the
            // ocx variable.
            try
            {
                // If the object does not implement IJalvetroETFP, the cast throws and the catch
                // leaves ocx null. The failure then only surfaces later, as
                // InvalidActiveXStateException from the first property or method used.
                ocx = (IJalvetroETFP)GetOcx();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can raise the event. The null check means a
        /// callback with no subscribers is silently dropped, and the sender and argument object go
        /// to the handlers unchanged.
        /// </summary>
        internal void RaiseOnMouseLButtonDown(object sender, _IJalvetroETFPEvents_MouseLButtonDownEvent e)
        {
            if (MouseLButtonDown != null)
            {
                MouseLButtonDown(sender, e);
            }
        }

        /// <summary>
        /// Same pattern as RaiseOnMouseLButtonDown, with the imported mouse-move argument type.
        /// </summary>
        internal void RaiseOnMouseMoveEvent(object sender, _IJalvetroETFPEvents_MouseMoveEvent e)
        {
            if (MouseMoveEvent != null)
            {
                MouseMoveEvent(sender, e);
            }
        }

        /// <summary>
        /// Button-up notifications pass through the same way: no subscriber means nothing happens,
        /// otherwise all handlers run with the given arguments.
        /// </summary>
        internal void RaiseOnMouseLButtonUp(object sender, _IJalvetroETFPEvents_MouseLButtonUpEvent e)
        {
            if (MouseLButtonUp != null)
            {
                MouseLButtonUp(sender, e);
            }
        }

        /// <summary>
        /// Takes a plain System.EventArgs, matching the EventHandler type of MouseLeaveEvent.
        /// </summary>
        internal void RaiseOnMouseLeaveEvent(object sender, System.EventArgs e)
        {
            if (MouseLeaveEvent != null)
            {
                MouseLeaveEvent(sender, e);
            }
        }

        /// <summary>
        /// Forwards the double-click argument object unchanged to any handlers of MouseDblClick.
        /// </summary>
        internal void RaiseOnMouseDblClick(object sender, _IJalvetroETFPEvents_MouseDblClickEvent e)
        {
            if (MouseDblClick != null)
            {
                MouseDblClick(sender, e);
            }
        }

        /// <summary>
        /// Like RaiseOnMouseLeaveEvent, it carries only a System.EventArgs, so KillFocusETFP
        /// handlers learn that focus was lost but not where it went.
        /// </summary>
        internal void RaiseOnKillFocusETFP(object sender, System.EventArgs e)
        {
            if (KillFocusETFP != null)
            {
                KillFocusETFP(sender, e);
            }
        }
    }
}
