/*
 * Turns the records of an EMF metafile, read from context.EMFBinaryReader, into WPF shapes and
 * text on a Canvas held in the Context. TopInterpret reads each record's type and size, finds a
 * reusable handler instance for that type in context.RecordMap, copies the header into it and
 * calls its Interpret, which reads the record body and updates the shared Context. Object-creating
 * records store pens, brushes and font parameters in context.ObjectList by index, and
 * EMR_SELECTOBJECT makes one of them current. Drawing records then use context.pen, context.brush,
 * context.font and context.scale. EMR_HEADER creates the canvas that later records add to, and
 * EMR_BEGINPATH creates the context.currentPath that the path records extend.
 */
using System;
using ValdaVan.Modules.Common.EmfSymbols.Convert;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;

namespace BriteMex.Plugin.Aud.UI.Emf2Xaml
{
    /// <summary>
    /// Base of all record handlers; holds the 8-byte header common to every record and the dispatch
    /// that picks the handler for it.
    /// </summary>
    public class EMFRecord
    {
        /// <summary>
        /// Stream position of the record's type field, captured before the header is read; EmrText
        /// adds its string offset to this value.
        /// </summary>
        private long seek;
        private int type; //Constant value from EMF_RECORD_TYPES
        /// <summary>
        /// Size field as read from the header; here it is only stored and printed by ToString.
        /// </summary>
        private int size;
        #region Properies

        /// <summary>
        /// Casts the raw type number; a value with no enum member still casts and prints as a
        /// number.
        /// </summary>
        public EMFRecordType RecordType
        {
            get { return (EMFRecordType)type; }
        }


        public int Size
        {
            get { return size; }
            set { this.size = value; }
        }

        #endregion
        
        public override string ToString()
        {
            return string.Format("Type: {0}; Size: {1}", RecordType, size);
        }

        public long Seek
        {
            get { return seek; }
        }

        /// <summary>
        /// Copies the header just read by the dispatching instance into the handler taken from
        /// RecordMap, so the handler's Seek, RecordType and Size describe the current record before
        /// its Interpret runs.
        /// </summary>
        public void Init(EMFRecord r)
        {
            this.seek = r.seek;
            this.type = r.type;
            this.size = r.size;
        }

        /// <summary>
        /// Reads one record header at the current stream position and hands the body to the handler
        /// registered for its type. SetCanvasBackground and backgroundColor are passed through
        /// unchanged; only EMR_HEADER uses them.
        /// </summary>
        public void TopInterpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            // Taken before the two reads, so Seek points at the type field, 8 bytes before the
            // body.
            seek = context.EMFBinaryReader.BaseStream.Position;
            type = context.EMFBinaryReader.ReadInt32();
            size = context.EMFBinaryReader.ReadInt32();

            // The map holds one instance per type, reused for every record of that type, so its
            // fields are overwritten each time and context.Record refers to it only until the next
            // record. A type with no entry stops the conversion with an exception.
            if (context.RecordMap.TryGetValue(this.RecordType, out EMFRecord r))
            {
                context.Record = r;
                context.Record.Init(this);
                context.Record.Interpret(context, SetCanvasBackground, backgroundColor);
            }
            else
                throw new Exception("Unknown Redord type: " + this.RecordType);
        }


        /// <summary>
        /// Default handler for records that need nothing beyond their header; it reads no body
        /// bytes.
        /// </summary>
        public virtual void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            //This is just a placeholder
        }
    }
    /// <summary>
    /// Makes a previously created pen, brush or font, or a stock object, the current one in the
    /// Context for later drawing records.
    /// </summary>
    public class EMR_SELECTOBJECT : EMFRecord
    {
        public int index;

        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            // Read as signed and then compared as uint, so an index with the high bit set counts
            // as a stock-object reference rather than a negative index.
            index = context.EMFBinaryReader.ReadInt32();
            // Example: 0x80000000 and above pass this test, while an ordinary index such as 3
            // falls through to the ObjectList lookup.
            if ((uint)index >= (uint)0x80000000)
            {
                StockObject s = (StockObject)(uint)index;
                switch (s)
                {
                    case StockObject.WHITE_BRUSH: context.brush = context.GetSubstitudedBrush(Colors.White); break;
                    case StockObject.LTGRAY_BRUSH: context.brush = context.GetSubstitudedBrush(Colors.LightGray); break;
                    case StockObject.GRAY_BRUSH: context.brush = context.GetSubstitudedBrush(Colors.Gray); break;
                    case StockObject.DKGRAY_BRUSH: context.brush = context.GetSubstitudedBrush(Colors.DarkGray); break;
                    case StockObject.BLACK_BRUSH: context.brush = context.GetSubstitudedBrush(Colors.Black); break;
                    case StockObject.NULL_BRUSH: context.brush = Brushes.Transparent; break;
                    // Stock pens are new Pen objects with the WPF default thickness of 1; only
                    // their brush is set.
                    case StockObject.WHITE_PEN: context.pen = new Pen(); context.pen.Brush = context.GetSubstitudedBrush(Colors.White); break;
                    case StockObject.BLACK_PEN: context.pen = new Pen(); context.pen.Brush = context.GetSubstitudedBrush(Colors.Black); break;
                    case StockObject.NULL_PEN: context.pen = new Pen(); context.pen.Brush = Brushes.Transparent; break;
                    // Any other stock object, stock fonts included, leaves pen, brush and font
                    // unchanged.
                    default:
                        break;
                }
            }
            else
            {
                // An index not in ObjectList is ignored and the current objects stay as they are.
                if (context.ObjectList.ContainsKey(index))
                {
                    object o = context.ObjectList[index];
                    // Each type test is separate, so the stored object replaces just the matching
                    // one of pen, brush or font.
                    if (o is System.Windows.Media.Pen)
                        context.pen = (System.Windows.Media.Pen)o;
                    if (o is System.Windows.Media.Brush)
                        context.brush = (System.Windows.Media.Brush)o;
                    if (o is Context.FontParam)
                    {
                        context.font = (Context.FontParam)o;
                    }
                }

            }
        }

        /// <summary>
        /// Shows the same split as Interpret: the stock-object name for high-bit indices, the plain
        /// index otherwise.
        /// </summary>
        public override string ToString()
        {
            string additional;
            if ((uint)index >= (uint)0x80000000)
            {
                additional = string.Format("; StockObject {0}", (StockObject)(uint)index);

            }
            else
            {
                additional = string.Format("; Index: {0}", index);
            }

            return (base.ToString() + additional);
        }
    }

    /// <summary>
    /// Fills and strokes a polygon from 16-bit points as a standalone shape on the canvas.
    /// </summary>
    public class EMR_POLYGON16 : EMR_BasePOLY16
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            // ReadIn from EMR_BasePOLY16 fills aPoints from the record body.
            ReadIn(context.EMFBinaryReader);
            Polygon p = new Polygon();
            PointCollection t = new PointCollection();
            foreach (PointS q in aPoints)
            {
                // Each coordinate is multiplied by the scale from the last
                // EMR_MODIFYWORLDTRANSFORM; for example, point (100, 50) with scale (0.5, 2)
                // becomes (50, 100).
                Point r = new Point(q.x * context.scale.Width, q.y * context.scale.Height);//remember the scaling factor
                t.Add(r);
            }
            p.Points = t;
            // The brush and pen objects current now are attached, so a later selection, which
            // assigns new objects to the Context, does not change this polygon.
            p.Fill = context.brush;
            // Only a SolidColorBrush pen brush is used; any other pen brush leaves the outline
            // transparent. context.pen is dereferenced, so a pen must be set before this record.
            p.Stroke = context.pen.Brush is SolidColorBrush ? (SolidColorBrush)context.pen.Brush : Brushes.Transparent;
            p.StrokeThickness = context.pen.Thickness;
            context.canvas.Children.Add(p);
        }
    }

    /// <summary>
    /// Draws a Bézier curve as its own Path, separate from any path bracket in progress.
    /// </summary>
    public class EMR_POLYBEZIER16 : EMR_BasePOLY16
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            PolyBezierSegment p = new PolyBezierSegment();

            PointCollection t = new PointCollection();
            Point firstPoint = new Point();
            bool isFirstPoint = true;
            foreach (PointS q in aPoints)
            {
                Point s = new Point(q.x * context.scale.Width, q.y * context.scale.Height);//remember the scaling factor
                // The first point becomes the figure's start and the rest go into one
                // PolyBezierSegment, which WPF reads in groups of three (two control points and an
                // end point); four points give a start plus one curve.
                if (isFirstPoint) firstPoint = s;//the start of the path
                else t.Add(s);
                isFirstPoint = false;
            }
            p.Points = t;

            // CreatePath supplies the single figure that Figures[0] addresses.
            System.Windows.Shapes.Path path = EMFUtils.CreatePath();
            ((PathGeometry)path.Data).Figures[0].StartPoint = firstPoint;
            path.Fill = context.brush;
            // Unlike the polygon and polyline handlers, any pen brush type is used here.
            path.Stroke = context.pen.Brush;
            path.StrokeThickness = context.pen.Thickness;

            ((PathGeometry)path.Data).Figures[0].Segments.Add(p);
            context.canvas.Children.Add(path);

        }
    }

    /// <summary>
    /// Appends curve segments to the open path started by EMR_BEGINPATH; nothing is added to the
    /// canvas until EMR_ENDPATH.
    /// </summary>
    public class EMR_POLYBEZIERTO16 : EMR_BasePOLY16
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            // context.currentPath is dereferenced, so EMR_BEGINPATH must have created it; the new
            // segment continues from the figure's last point.
            ReadIn(context.EMFBinaryReader);
            PolyBezierSegment p = new PolyBezierSegment();
            PointCollection t = new PointCollection();
            foreach (PointS q in aPoints)
            {
                Point r = new Point(q.x * context.scale.Width, q.y * context.scale.Height);//remember the scaling factor
                t.Add(r);
            }
            p.Points = t;
            ((PathGeometry)context.currentPath.Data).Figures[0].Segments.Add(p);
        }
    }

    /// <summary>
    /// Draws an open polyline as its own shape; it gets a stroke but no fill.
    /// </summary>
    public class EMR_POLYLINE16 : EMR_BasePOLY16
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            Polyline p = new Polyline();
            PointCollection t = new PointCollection();
            foreach (PointS q in aPoints)
            {
                Point s = new Point(q.x * context.scale.Width, q.y * context.scale.Height);//remember the scaling factor
                t.Add(s);
            }
            p.Points = t;
            p.Stroke = context.pen.Brush is SolidColorBrush ? (SolidColorBrush)context.pen.Brush : Brushes.Transparent;
            p.StrokeThickness = context.pen.Thickness;
            context.canvas.Children.Add(p);
        }
    }

    /// <summary>
    /// Adds straight segments to the current path's single figure, continuing from its last point.
    /// </summary>
    public class EMR_POLYLINETO16 : EMR_BasePOLY16
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            PolyLineSegment p = new PolyLineSegment();
            PointCollection t = new PointCollection();
            foreach (PointS r in aPoints)
            {
                Point q = new Point(r.x * context.scale.Width, r.y * context.scale.Height);//remember the scaling factor
                t.Add(q);
            }
            p.Points = t;
            ((PathGeometry)context.currentPath.Data).Figures[0].Segments.Add(p);
        }
    }

    /// <summary>
    /// Adds one straight segment to the current path, ending at the scaled point.
    /// </summary>
    public class EMR_LINETO : EMR_BasePoint
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            LineSegment l = new LineSegment();
            l.Point = new Point(point.x * context.scale.Width, point.y * context.scale.Height);
            ((PathGeometry)context.currentPath.Data).Figures[0].Segments.Add(l);
        }
    }

    /// <summary>
    /// Sets where the current path's figure starts. With only one figure per path, a later move
    /// replaces the start of that same figure rather than beginning a new one.
    /// </summary>
    public class EMR_MOVETOEX : EMR_BasePoint
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            Point p = new Point(point.x * context.scale.Width, point.y * context.scale.Height);
            ((PathGeometry)context.currentPath.Data).Figures[0].StartPoint = p;
        }

    }

    /// <summary>
    /// Creates a solid brush from the record and stores it in ObjectList under the record's index
    /// for a later EMR_SELECTOBJECT.
    /// </summary>
    public class EMR_CREATEBRUSHINDIRECT : EMFRecord
    {
        public int index;
        public LogBrushEx logBrush;

        /// <summary>
        /// Reads the object index, then the LogBrushEx structure, in stream order.
        /// </summary>
        protected void ReadIn(BinaryReader EMFBinaryReader)
        {
            index = EMFBinaryReader.ReadInt32();
            logBrush = new LogBrushEx(EMFBinaryReader);
        }

        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            // Only the colour of logBrush is used, and it passes through context.SubstituteColor
            // before the brush is built.
            Color c = Converters.IntToColor(logBrush.color);
            c = context.SubstituteColor(c);
            var b = new SolidColorBrush(c);
            // An index already in use is overwritten, so the newest object at an index wins.
            if (context.ObjectList.ContainsKey(index))
                context.ObjectList[index] = b;
            else
                context.ObjectList.Add(index, b);
        }

        public override string ToString()
        {
            string additional = string.Format("; Index: {0}; LogBrush ({1})", index, logBrush);
            return (base.ToString() + additional);
        }
    }

    /// <summary>
    /// Reads a world transform and keeps only its scale factors for later point conversion.
    /// </summary>
    public class EMR_MODIFYWORLDTRANSFORM : EMFRecord
    {
        public XForm xForm;
        private int modifyWorldTransformMode;

        protected void ReadIn(BinaryReader emfBinaryReader)
        {
            xForm = new XForm(emfBinaryReader);
            modifyWorldTransformMode = emfBinaryReader.ReadInt32();
        }

        public ModifyWorldTransformMode ModifyWorldTransformMode
        {
            get { return (ModifyWorldTransformMode)modifyWorldTransformMode; }
        }

        /// <summary>
        /// Only M11 and M22 are taken; M11 = 0.75 and M22 = 1.5 give Size(0.75, 1.5), which
        /// multiplies the x and y of later points.
        /// </summary>
        public Size Scale
        {
            get { return new Size(xForm.M11, xForm.M22); }
        }

        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            // The scale is replaced whatever ModifyWorldTransformMode says, and it affects only
            // records read after this one; shapes already drawn keep their coordinates.
            context.scale = Scale;
        }
        public override string ToString()
        {
            string additional = string.Format("; XForm: {0}; ModifyWorldTransformMode: ({1})", xForm, ModifyWorldTransformMode);
            return (base.ToString() + additional);
        }
    }

    /// <summary>
    /// Reads the metafile header and creates the canvas that later records draw on.
    /// </summary>
    public class EMR_HEADER : EMFRecord
    {
        public RectL bounds;
        public RectL frame;
        public uint recordSignature;  //constant 0x464D4520
        public uint Version;
        public uint bytesCount;
        public uint records;
        public ushort handles;
        public ushort reserved;  //0x0000
        public uint nDescription;
        public uint offDescription;
        public uint nPalEntries;
        public SizeL device;
        public SizeL millimeters;

        /// <summary>
        /// Fields are read in stream order; reordering any read shifts every field after it.
        /// </summary>
        protected void ReadIn(BinaryReader EMFBinaryReader)
        {
            bounds = new RectL(EMFBinaryReader);
            frame = new RectL(EMFBinaryReader);
            recordSignature = EMFBinaryReader.ReadUInt32();
            Version = EMFBinaryReader.ReadUInt32();
            bytesCount = EMFBinaryReader.ReadUInt32();
            records = EMFBinaryReader.ReadUInt32();
            handles = EMFBinaryReader.ReadUInt16();
            reserved = EMFBinaryReader.ReadUInt16();
            nDescription = EMFBinaryReader.ReadUInt32();
            offDescription = EMFBinaryReader.ReadUInt32();
            nPalEntries = EMFBinaryReader.ReadUInt32();
            device = new SizeL(EMFBinaryReader);
            millimeters = new SizeL(EMFBinaryReader);
        }

        FormatSignature RecordSignature
        {
            get { return (FormatSignature)recordSignature; }
        }

        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            // A new canvas replaces any previous one in the Context.
            context.canvas = new Canvas();
            // Taking frame values as hundredths of a millimetre, dividing by 1000 gives
            // centimetres, by 2.54 inches, and multiplying by 96 gives WPF units; a frame 63500
            // wide gives 96 * 63500 / 1000 / 2.54 = 2400.
            context.canvas.Width = 96 * (frame.Right - frame.Left) / 1000 / 2.54;
            context.canvas.Height = 96 * (frame.Bottom - frame.Top) / 1000 / 2.54;
            // The callback is optional, and its returned canvas is ignored, so it has to change
            // the given canvas in place.
            if (SetCanvasBackground != null)
                SetCanvasBackground(context.canvas, backgroundColor);
        }

        public override string ToString()
        {
            string additional = string.Format("; Bounds: {0}; Frame: {1}; REcordSignature: {2}; Version {3};Records:{4}\n\t;",
                bounds, frame, RecordSignature, Version, records);
            additional += string.Format("Bytes: {0}; Handles: {1}; nDescription: {2}; offDescription: {3}, nPalEntries:{4}",
                bytesCount, handles, nDescription, offDescription, nPalEntries);
            additional += string.Format("; Device: {0}; Millimeters: {1}", device, millimeters);
            return (base.ToString() + additional);
        }
    }

    /// <summary>
    /// Creates a solid-colour pen and stores it at its index in ObjectList.
    /// </summary>
    public class EMR_EXTCREATEPEN : EMFRecord
    {
        public int index;
        public uint offBmi;
        public uint cbBmi;
        public uint offBits;
        public uint cbBits;
        public LogPenEx elp;

        /// <summary>
        /// The bitmap offsets and sizes are read to reach the LogPenEx that follows; Interpret does
        /// not use them.
        /// </summary>
        protected void ReadIn(BinaryReader EMFBinaryReader)
        {
            index = EMFBinaryReader.ReadInt32();
            offBmi = EMFBinaryReader.ReadUInt32();
            cbBmi = EMFBinaryReader.ReadUInt32();
            offBits = EMFBinaryReader.ReadUInt32();
            cbBits = EMFBinaryReader.ReadUInt32();
            elp = new LogPenEx(EMFBinaryReader);
        }

        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            // The pen colour goes through IntToColor and SubstituteColor, the same way brush
            // colours do.
            Color c = Converters.IntToColor((int)elp.colorRef);
            c = context.SubstituteColor(c);

            // Thickness is fixed when the pen is created, using the scale in force at that moment;
            // width 4 with a scale width of 0.5 gives 2.
            double thickness = ((double)elp.width) * context.scale.Width;
            Pen p = new Pen(new SolidColorBrush(c), thickness);
            if (context.ObjectList.ContainsKey(index))
                context.ObjectList[index] = p;
            else
                context.ObjectList.Add(index, p);
        }

        public override string ToString()
        {
            string additional = string.Format("; index:{0}; offBmi:{1}, cbBmi:{2}, offBits:{3}, cbBits:{4}, elp:({5})",
                index, offBmi, cbBmi, offBits, cbBits, elp);
            return (base.ToString() + additional);
        }
    }

    /// <summary>
    /// Records a font's height and face name under its index in ObjectList.
    /// </summary>
    public class EMR_EXTCREATEFONTINDIRECTW : EMFRecord
    {
        public int index;
        public LogFontExDv elw;

        protected void ReadIn(BinaryReader EMFBinaryReader)
        {
            index = EMFBinaryReader.ReadInt32();
            elw = new LogFontExDv(EMFBinaryReader);
        }

        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            Context.FontParam f = new Context.FontParam();
            // The sign of LfHeight is dropped, so -12 and 12 both give a height of 12.
            f.height = Math.Abs(elw.logFontEx.logFont.LfHeight);
            f.FontFamilyName = elw.logFontEx.logFont.lfFaceName;
            if (context.ObjectList.ContainsKey(index))
                context.ObjectList[index] = f;
            else
                context.ObjectList.Add(index, f);

        }
        public override string ToString()
        {
            string additional = string.Format("; index:{0}; Elw:({1}))", index, elw);
            return (base.ToString() + additional);
        }
    }

    /// <summary>
    /// Draws one text string as a TextBlock using the current text colour and font.
    /// </summary>
    public class EMR_EXTTEXTOUTW : EMFRecord
    {
        public RectL bounds;
        public int iGraphicsMode;
        public float exScale;
        public float eyScale;
        public EmrText wEmrText;

        GraphicsMode IGraphicsMode
        {
            get { return (GraphicsMode)iGraphicsMode; }
        }

        protected void ReadIn(BinaryReader EMFBinaryReader)
        {
            bounds = new RectL(EMFBinaryReader);
            iGraphicsMode = EMFBinaryReader.ReadInt32();
            exScale = EMFBinaryReader.ReadSingle();
            eyScale = EMFBinaryReader.ReadSingle();
            // Passing Seek lets EmrText locate the string relative to the record start; it moves
            // the stream there.
            wEmrText = new EmrText(EMFBinaryReader, this.Seek);
        }

        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            TextBlock t = new TextBlock();
            t.Foreground = new SolidColorBrush(context.TextColor);
            t.Text = wEmrText.outputString;
            // context.font is dereferenced, so a font must have been selected before this record;
            // its height is used directly as the WPF FontSize.
            t.FontSize = context.font.height;
            t.FontFamily = new System.Windows.Media.FontFamily(context.font.FontFamilyName);
            context.canvas.Children.Add(t);
            // The position comes from bounds as stored, without context.scale, and puts the
            // TextBlock's top-left corner there.
            Canvas.SetLeft(t, bounds.Left);
            Canvas.SetTop(t, bounds.Top);

        }
        public override string ToString()
        {
            string additional = string.Format("; Bounds:{0}; GraphicsMode:({1}); exScale:{2}; eyScale:{3}; wEmrText({4})  )",
                bounds, IGraphicsMode, exScale, eyScale, wEmrText);
            return (base.ToString() + additional);
        }

    }

    /// <summary>
    /// Sets the colour used by later EMR_EXTTEXTOUTW records.
    /// </summary>
    public class EMR_SETTEXTCOLOR : EMFRecord
    {
        private int color;

        public Color Color
        {
            get { return Converters.IntToColor(color); }
        }

        protected void ReadIn(BinaryReader emfBinaryReader)
        {
            color = emfBinaryReader.ReadInt32();
        }

        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
            // Colour substitution happens here, once, rather than in each text record.
            context.TextColor = context.SubstituteColor(Color);
        }

        public override string ToString()
        {
            string additional = string.Format("; Color: {0}", Color);
            return (base.ToString() + additional);
        }
    }

    /// <summary>
    /// Reads the text alignment flags so the body is consumed; alignment has no effect on the
    /// output.
    /// </summary>
    public class EMR_SETTEXTALIGN : EMFRecord
    {
        public uint textAlignmentMode;

        protected void ReadIn(BinaryReader EMFBinaryReader)
        {
            textAlignmentMode = EMFBinaryReader.ReadUInt32();
        }

        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ReadIn(context.EMFBinaryReader);
        }

        public override string ToString()
        {
            string additional = string.Format("; TextAlignmentMode: #{0:X}", textAlignmentMode);
            return (base.ToString() + additional);
        }
    }

    /// <summary>
    /// Starts a new path. Any earlier context.currentPath is replaced, and the new path is not on
    /// the canvas until EMR_ENDPATH.
    /// </summary>
    public class EMR_BEGINPATH : EMFRecord
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            context.currentPath = EMFUtils.CreatePath();
            context.IsCurrentPathOpen = true;
        }
    }

    public class EMR_ENDPATH : EMFRecord    
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            // The path is added here. Because the canvas holds the same object, a following
            // EMR_STROKEPATH or EMR_FILLPATH still changes what is drawn.
            context.IsCurrentPathOpen = false;
            context.canvas.Children.Add(context.currentPath);
        }
    }

    /// <summary>
    /// Marks the current path's single figure as closed.
    /// </summary>
    public class EMR_CLOSEFIGURE : EMFRecord
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            ((PathGeometry)context.currentPath.Data).Figures[0].IsClosed = true;
        }
    }

    /// <summary>
    /// Gives the current path the current pen's brush and thickness.
    /// </summary>
    public class EMR_STROKEPATH : EMFRecord
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            context.currentPath.Stroke = context.pen.Brush;
            context.currentPath.StrokeThickness = context.pen.Thickness;
        }
    }

    /// <summary>
    /// Fills the current path with the current brush; filling also closes the figure.
    /// </summary>
    public class EMR_FILLPATH : EMFRecord
    {
        public override void Interpret(Context context
            , System.Func<Canvas, System.Windows.Media.Color, Canvas> SetCanvasBackground
            , Color backgroundColor)
        {
            context.currentPath.Fill = context.brush;
            ((PathGeometry)context.currentPath.Data).Figures[0].IsFilled = true;
            ((PathGeometry)context.currentPath.Data).Figures[0].IsClosed = true;
        }
    }

    /// <summary>
    /// Handler that keeps the base class's empty Interpret, so only the header read by TopInterpret
    /// is consumed.
    /// </summary>
    public class EMF_NotImpl : EMFRecord
    {

    }
}
