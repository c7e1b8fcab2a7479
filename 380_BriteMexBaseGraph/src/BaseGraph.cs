/*
 * A Windows Forms graph control built on DirectDrawControl that plots a ShapeCollection against an
 * x and a y Axis, drawing borders, tick marks, shapes, a title and top-right text through one
 * CombinedLayer registered in Layers. The plot rectangle is derived from the control size, Margin
 * and the two border pen widths, then written into each axis's minimum and maximum screen values;
 * coordinate conversion, clipping, hit testing and the mouse-inside test all read those values.
 * Property setters and axis or shape invalidation events mark the layer dirty or repaint the
 * control. Zoom and pan are polled once per volatile frame: modifier keys are compared with cached
 * flags, left-button drags pan while zoomed, and a Control drag scales the zoom factor. The mouse
 * wheel, through iWheelOver, also changes the zoom factor, which is clamped to 1..ZoomFactorMax
 * and passed to both axes as its square root.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using D=System.Diagnostics;

using BriteMex.Plugin;
using BriteMex.D3DBase;

namespace BriteMex.BaseGraph
{
	/// <summary>
	/// ClipScreenLine and PrintInProgress are the ITransformer members implemented here, FormView
	/// serves IPrintable and WheelChanged serves iWheelOver.
	/// </summary>
	[ToolboxBitmap(typeof(BaseGraph), "BaseGraph.ico")]
	[DefaultProperty("Shapes")]	
	public class BaseGraph : DirectDrawControl, ITransformer, IPrintable, iWheelOver
	{
		#region membervars
		private Container components = null;

		/// <summary>
		/// Cached modifier state as last seen by RaiseModifierKeysEvent; only the private key event
		/// handlers change these flags.
		/// </summary>
		private bool controlKeyPressed = false;
		private bool shiftKeyPressed = false;

		/// <summary>
		/// Private events raised only from RaiseModifierKeysEvent; Init subscribes this class's own
		/// handlers to them.
		/// </summary>
		private event EventHandler ControlKeyDown;
		private event EventHandler ControlKeyUp;
		private event EventHandler ShiftKeyDown;
		private event EventHandler ShiftKeyUp;

		/// <summary>
		/// Re-entry flags set around the pan and zoom steps in PanAndZoom and cleared again before
		/// each step ends.
		/// </summary>
		private bool zooming = false;
		private bool panning = false;

		/// <summary>
		/// Screen coordinates of the last left-button press made while zoomed; PanAndZoom uses it
		/// as the pan reference point.
		/// </summary>
		private Point storedMousePosition = Control.MousePosition;

		/// <summary>
		/// True between a left-button press and release; every volatile frame pans while it is set
		/// and the graph is zoomed.
		/// </summary>
		private bool mouseButtonLeftPressed = false;

		private CombinedLayer combinedLayer;
		/// <summary>
		/// Screen Y used as the baseline for Control-drag zoom; it is set when Control goes down
		/// and after every zoom step.
		/// </summary>
		private int oldMousePositionY;
		/// <summary>
		/// Frame counters for UpdateFps: counter holds the tick count of the last reset, frames
		/// counts since then, lastFrames is the previous total.
		/// </summary>
		private int lastFrames = 0;
		private int frames = 0;
		private int counter;

		/// <summary>
		/// Created in the constructor before Init, which subscribes to their events; being
		/// readonly, they are never replaced.
		/// </summary>
		internal readonly Axis xAxis;
		internal readonly Axis yAxis;
		internal readonly ShapeCollection ShapesInternal;

		private Pen bottomLeftBorderPen = Pens.Silver;
		private Pen topRightBorderPen = Pens.Silver;

		private Brush backgroundBrush = Brushes.OldLace;

		/// <summary>
		/// Backing field for TickmarkTextMargin.
		/// </summary>
		internal int _tickmarkTextMargin = 1;

		/// <summary>
		/// Kept between 1 and zoomFactorMax by the Zoomfactor setter.
		/// </summary>
		private float zoomfactor = 1;
		private float zoomFactorMax = 8;
		private bool zoomable = false;

		/// <summary>
		/// True between MouseEnter and MouseLeave; WheelChanged ignores the wheel while it is
		/// false.
		/// </summary>
		private bool insideGraph = false;

		/// <summary>
		/// When true, the invalidation handlers do not call Invalidate and UserPaint is switched
		/// on, so painting goes through PerformExplicitPaint.
		/// </summary>
		private bool explicitPaint = false;
		private Color titleColor = SystemColors.ControlText;

		private string title;
		/// <summary>
		/// Native font handles are created lazily; IntPtr.Zero means no handle yet, and a handle is
		/// deleted when its font is replaced.
		/// </summary>
		internal IntPtr _hTitleFont = IntPtr.Zero;
		private Font titleFont = SystemFonts.CaptionFont;

		private string topRightText;
		internal IntPtr _hFont = IntPtr.Zero;
		private Color topRightTextColor = SystemColors.ControlText;

		private bool selected;
		#endregion
		#region Constructor/Destructor
		public BaseGraph() : base()
		{
			InitializeComponent();

			this.ShapesInternal = new ShapeCollection("No debug string");
			this.xAxis = new Axis(false);
			this.yAxis = new Axis(true);

			// Init has to run after the axes and shapes exist, because it subscribes to their
			// events.
			this.Init();
		}

		/// <param name="parent">The parent control.</param>
		public BaseGraph(Control parent, int left, int top, int width, int height) : this()
		{
			// A null parent throws before any property is set.
			if(parent == null) 
				throw new ArgumentNullException("parent");

			// Size is set last; a size change reaches OnResize, which recomputes the axis screen
			// bounds.
			this.Parent = parent;
			this.Location = new Point(left, top);
			this.Size = new Size(width, height);
		}

		private void Init()
		{
			InitStyles();

			//	events
			this.ShapesInternal.Invalidated	+= new EventHandler(shapes_Invalidated);
			// Axis changes invalidate the cached layer, while volatile y-axis changes only repaint
			// the control.
			this.xAxis.Invalidated			+= new EventHandler(Axis_Invalidated);
			this.yAxis.Invalidated			+= new EventHandler(Axis_Invalidated);
			this.yAxis.InvalidatedVolatile	+= new EventHandler(Axis_InvalidatedVolatile);

			this.ControlKeyUp				+= new EventHandler(BaseGraph_ControlKeyUp);
			this.ControlKeyDown				+= new EventHandler(BaseGraph_ControlKeyDown);
			this.ShiftKeyUp					+= new EventHandler(BaseGraph_ShiftKeyUp);
			this.ShiftKeyDown				+= new EventHandler(BaseGraph_ShiftKeyDown);

			this.MouseDown					+= new MouseEventHandler(BaseGraph_MouseDown);
			this.MouseUp					+= new MouseEventHandler(BaseGraph_MouseUp);

			// combinedLayer must be set before any setter that calls combinedLayer.Invalidate
			// without a null check.
			Layers.Add(this.combinedLayer = new CombinedLayer(this));

		    // Goes through the overriding Margin property, so the axis screen bounds are
		    // recalculated immediately (left 25, top 30, right 25, bottom 25).
		    this.Margin = new System.Windows.Forms.Padding(25, 30, 25, 25);
		}

		#endregion
		#region Keyboard and mouse handling

		private void BaseGraph_MouseUp(object sender, MouseEventArgs e)
		{
			// Only the left button is tracked; other buttons leave the pan flag untouched.
			if(e.Button == MouseButtons.Left)
			{
				this.mouseButtonLeftPressed = false;
			}
		}

		private void BaseGraph_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				// At zoom factor 1 no panning happens, so the pan anchor is only refreshed when
				// the press happens while zoomed.
				if (this.zoomfactor > 1)
				{
					this.StoreMousePosition();		
				}
			
				this.mouseButtonLeftPressed = true;
			}
		}

		#region Keyboard

		private void BaseGraph_ShiftKeyDown(object sender, System.EventArgs e)
		{
			this.shiftKeyPressed = true;
		}

		private void BaseGraph_ShiftKeyUp(object sender, System.EventArgs e)
		{
			this.shiftKeyPressed = false;
		}

		private void BaseGraph_ControlKeyDown(object sender, System.EventArgs e)
		{ 
			// Records the starting Y so that the first Control-drag zoom step measures movement
			// from the moment Control went down.
			this.oldMousePositionY = MousePosition.Y;
		
			this.controlKeyPressed = true;
		}

		private void BaseGraph_ControlKeyUp(object sender, System.EventArgs e)
		{
			this.controlKeyPressed = false;
		}
		#endregion

		private void RaiseModifierKeysEvent()
		{		
			// Uses exact equality, so a combination such as Control+Shift matches neither test;
			// holding both clears both flags through the Up events.
			if(Control.ModifierKeys == Keys.Shift && !this.shiftKeyPressed)
			{
				// Null checks are needed because Dispose removes the handlers and the events may
				// then have no subscribers.
				if (this.ShiftKeyDown != null)
					this.ShiftKeyDown(this, EventArgs.Empty);
			}

			if(Control.ModifierKeys != Keys.Shift && this.shiftKeyPressed)
			{
				if (this.ShiftKeyUp != null)
					this.ShiftKeyUp(this, EventArgs.Empty);
			}

			if(Control.ModifierKeys == Keys.Control && !this.controlKeyPressed)
			{
				if (this.ControlKeyDown != null)
					this.ControlKeyDown(this, EventArgs.Empty);
			}
			
			if(Control.ModifierKeys != Keys.Control && this.controlKeyPressed)
			{
				if (this.ControlKeyUp != null)
					this.ControlKeyUp(this, EventArgs.Empty);
			}
		}
		#endregion		
		#region Drawing

		private void StoreMousePosition()
		{																					 
			// The stored position stays in screen coordinates; only the zoom anchor is converted
			// to client and then graph coordinates.
			storedMousePosition = Control.MousePosition;

			// The zoom anchor uses the control's client coordinates, matching the axis screen bounds.
			xAxis.ZoomReferencePosition = xAxis.ToGraph(this.PointToClient(storedMousePosition).X);
			yAxis.ZoomReferencePosition = yAxis.ToGraph(this.PointToClient(storedMousePosition).Y);
		}

		protected override void OnDrawVolatile(System.Drawing.Graphics g)
		{
			// Key polling and pan/zoom run once per volatile frame, so they respond at the frame
			// rate rather than on each mouse event.
			RaiseModifierKeysEvent();
			PanAndZoom();

			// Only the true pass of tick marks and shapes is drawn here; Draw renders both the
			// false and the true passes.
			bool drawText = true;

			combinedLayer.GenericDrawTickMarks(g, true);
			// The clip bounds are truncated to integers to build the PaintEventArgs rectangle.
			combinedLayer.GenericDrawShapes(new PaintEventArgs(g, new Rectangle((int)g.ClipBounds.X, (int)g.ClipBounds.Y, (int)g.ClipBounds.Width, (int)g.ClipBounds.Height)), drawText);
		}
	
		/// <summary>
		/// Same sequence as the GDI overload, rendering onto a Direct2D bitmap render target.
		/// </summary>
		public override void OnDrawVolatile(Microsoft.WindowsAPICodePack.DirectX.Direct2D1.BitmapRenderTarget renderTarget, Rectangle rect)
		{
			RaiseModifierKeysEvent();
			PanAndZoom();

			bool drawText = true;

			combinedLayer.GenericDrawTickMarks(renderTarget, true);
			combinedLayer.GenericDrawShapes(renderTarget, drawText);
		}

		private void PanAndZoom()
		{
			if(this.zoomable)
			{
				bool bMouseWithinGraph = CurrentMousePositionWithinGraph();
			
				// Pans only while zoomed with the left button held; the panning flag keeps the
				// step from re-entering itself.
				if (zoomfactor > 1 && !panning && this.mouseButtonLeftPressed) 
				{
					panning = true;

					if(bMouseWithinGraph)
					{
						// The current and stored mouse positions are both converted to the
						// parent's client coordinates, so the axes receive two points in the same
						// space.
						int xMoveDif = this.Parent.PointToClient(MousePosition).X;
						int yMoveDif = this.Parent.PointToClient(MousePosition).Y;
						this.xAxis.Pan(xMoveDif, this.Parent.PointToClient(this.storedMousePosition).X);
						this.yAxis.Pan(yMoveDif, this.Parent.PointToClient(this.storedMousePosition).Y);
					}
					this.panning = false;
				}

				// Control zoom requires exactly the Control modifier and the mouse inside the plot
				// rectangle.
				if ((!zooming && Control.ModifierKeys == Keys.Control)  &&  bMouseWithinGraph) 
				{
					zooming = true;
					float setZoomFactor	= Zoomfactor;
					// For example, moving the mouse up 100 px on a 1000 px working area multiplies
					// the factor by 1 + 0.1*8 = 1.8; moving down 125 px or more gives a multiplier
					// of 0 or less, which the clamp turns into 1.
					setZoomFactor		*=  ( 1 + (float)(this.oldMousePositionY - MousePosition.Y) / SystemInformation.WorkingArea.Height * 8 );
					if(setZoomFactor > zoomFactorMax)
					{
						setZoomFactor = zoomFactorMax;
					}
					if(setZoomFactor < 1)
					{
						setZoomFactor = 1;
					}
					this.Zoomfactor		= setZoomFactor;

					// Resetting the baseline makes each frame apply only the movement made since
					// the previous frame.
					this.oldMousePositionY = MousePosition.Y;
					zooming = false;                   
				}
			}
		}
		private bool CurrentMousePositionWithinGraph()
		{
			bool inGraph = false;
			int nMouseMovedX = this.PointToClient(MousePosition).X;
			int nMouseMovedY = this.PointToClient(MousePosition).Y;

			// Strict comparisons, so a point lying exactly on a bound counts as outside the graph.
			if((nMouseMovedX) > (this.xAxis.MinimumScreenValue) && 
				(nMouseMovedX) < (this.xAxis.MaximumScreenValue) && 
				nMouseMovedY > this.yAxis.MinimumScreenValue && 
				nMouseMovedY < this.yAxis.MaximumScreenValue)
			{
				inGraph = true;
			}

			return inGraph;
		}
		#endregion		
		#region Meat and potatoes

		private void InitStyles()
		{
			// No background is erased, because OnPaintBackground is empty.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		///<summary>
		/// Clean up any resources being used.
		///</summary>
		protected override void Dispose( bool disposing )
		{
			// Handlers are removed with new delegate instances, which works because delegate
			// removal matches on target and method; this runs whether or not disposing is true.
			if (this.ShapesInternal != null) this.ShapesInternal.Invalidated	-= new EventHandler(shapes_Invalidated);
			if (this.xAxis != null) this.xAxis.Invalidated						-= new EventHandler(Axis_Invalidated);
			if (this.yAxis != null) 
			{
				this.yAxis.Invalidated				-= new EventHandler(Axis_Invalidated);
				this.yAxis.InvalidatedVolatile		-= new EventHandler(Axis_InvalidatedVolatile);
			}
			this.ControlKeyUp													-= new EventHandler(BaseGraph_ControlKeyUp);
			this.ControlKeyDown													-= new EventHandler(BaseGraph_ControlKeyDown);
			this.ShiftKeyUp														-= new EventHandler(BaseGraph_ShiftKeyUp);
			this.ShiftKeyDown													-= new EventHandler(BaseGraph_ShiftKeyDown);

			this.MouseDown														-= new MouseEventHandler(BaseGraph_MouseDown);
			this.MouseUp														-= new MouseEventHandler(BaseGraph_MouseUp);

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Background erasing is skipped entirely; nothing is painted here.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		private void UpdateFps(System.Drawing.Graphics g)
		{
			// About once every 1000 ms the count is moved into lastFrames; for example, with
			// counter 5000 the reset happens at tick 6001.
			if (this.counter + 1000 < Environment.TickCount)
			{
				this.lastFrames = this.frames;
				this.counter = Environment.TickCount;
				this.frames = 0;
			}
			// Shows the previous interval's count at the top-left corner, then counts the current
			// frame.
			g.DrawString(this.lastFrames + " fps", SystemFonts.DialogFont, Brushes.SaddleBrown, PointF.Empty);
			this.frames += 1;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Keeps the axis screen bounds in step with the new control size.
			RecalcScreenBounds();
		}
		#endregion	
		#region Exposed
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[NotifyParentProperty(true)]
		public Axis XAxis
		{
			get
			{
				return this.xAxis;
			}
		}

		[Category("Behavior")]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public Axis YAxis
		{
			get
			{
				return this.yAxis;
			}
		}

		[Browsable(false)]
		public virtual ShapeCollection Shapes
		{
			get
			{
				return this.ShapesInternal;
			}
		}

		/// <summary>
		/// Draws the graph
		/// </summary>
		public virtual void Draw(PaintEventArgs pe)
		{
			if(pe == null || pe.Graphics == null) 
				throw new ArgumentNullException("pe");

			Graphics g = pe.Graphics;
		
			// Bounds are taken from the clip rectangle while drawing, and then set back to the
			// full control at the end of this method.
			RecalcScreenBounds(pe.ClipRectangle);

			// Draw axes
			combinedLayer.GenericDrawAxes(g); 

			// Draw ticks and shapes
			combinedLayer.GenericDrawTickMarks(g, false);
			// Order matters: axes first, then the false pass, then the true pass of shapes and
			// ticks, and finally the text and header on top.
			combinedLayer.GenericDrawShapes(pe, false);
			combinedLayer.GenericDrawShapes(pe, true);
			combinedLayer.GenericDrawTickMarks(g, true);
			
			// Draw top right text
			combinedLayer.GenericDrawTopRightText(g, this.topRightText);
			
			// Draw title
			combinedLayer.GenericDrawHeader(g, this.title);
			// Restores bounds from the whole control so that later conversions and hit tests
			// ignore the clip rectangle.
			RecalcScreenBounds();
		}

		/// <summary>
		/// Determines how the x and y axis intersects
		/// </summary>
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Obsolete("Use BottomLeftBorderPen and TopRightBorderPen")]
		public Pen Pen
		{
			get
			{
				return this.bottomLeftBorderPen;
			}
			set
			{
				// Assigns one pen to both borders; reading the property returns the bottom-left
				// pen.
				this.topRightBorderPen	= this.bottomLeftBorderPen	= value;
			}
		}

		[Category("Appearance")]
		[NotifyParentProperty(true)]
		public Pen BottomLeftBorderPen
		{
			get
			{
				return this.bottomLeftBorderPen;
			}
			set
			{
				// The pen width also feeds GetScreenBounds, but the bounds are only recomputed on
				// resize, on a Margin change or in Draw.
				this.bottomLeftBorderPen = value; 
				this.combinedLayer.Invalidate();
			}
		}

		[Category("Appearance")]
		[NotifyParentProperty(true)]
		public Pen TopRightBorderPen
		{
			get
			{
				return this.topRightBorderPen;
			}
			set
			{
				this.topRightBorderPen = value;  
				this.combinedLayer.Invalidate();
			}
		}

		[Category("Appearance")]
		[NotifyParentProperty(true)]
		public Brush BackgroundBrush
		{
			get
			{
				return this.backgroundBrush;
			}
			set
			{
				this.backgroundBrush = value; 
				this.combinedLayer.Invalidate();
			}
		}

		public int TickmarkTextMargin			
		{
			get{return _tickmarkTextMargin;}
			set{
				_tickmarkTextMargin = value;
				// This setter guards against a null layer, unlike the other appearance setters.
				if(combinedLayer != null) 
					combinedLayer.Invalidate();
			}
		}

		public Shape[] GetShapeAt(Point screenPoint)
		{
			ArrayList hits = new ArrayList();

			// Linear scan; every shape that reports itself near the point is returned in
			// collection order, and an empty array is returned when none does.
			foreach(Shape shape in this.ShapesInternal) 
			{
				if(shape.IsNearby(screenPoint, this)) 
					hits.Add(shape);
			}

			return (Shape[])hits.ToArray(typeof(Shape));
		}

		public PointF ToGraph(Point screenPoint)
		{
			return new PointF(	this.xAxis.ToGraph(screenPoint.X),
				this.yAxis.ToGraph(screenPoint.Y));
		}

		public PointF ToGraphUnzoomed(Point screenPoint)
		{
			return new PointF(	this.xAxis.ToGraphUnzoomed(screenPoint.X),
				this.yAxis.ToGraphUnzoomed(screenPoint.Y));
		}

		public virtual Point ToScreen(PointF graphPoint)
		{
			return new Point(	this.xAxis.ToScreen(graphPoint.X),
				this.yAxis.ToScreen(graphPoint.Y));
		}

		public Point ToScreenUnzoomed(PointF graphPoint)
		{
			return new Point(	this.xAxis.ToScreenUnzoomed(graphPoint.X),
				this.yAxis.ToScreenUnzoomed(graphPoint.Y));
		}

		/// <summary>
		/// Implementation of ITransformer interface.
		/// </summary>
		public bool ClipScreenLine(ref Point p1, ref Point p2)
		{
			// Liang-Barsky clipping against the plot rectangle; both endpoints are passed by
			// reference and may be moved onto its edges.
			return LiangBarsky.ClipLine(this.ScreenBounds, ref p1, ref p2);
		}

		public Rectangle ScreenBounds
		{
			get
			{
				// Built from the axis screen values, with width and height given as maximum minus
				// minimum.
				return new Rectangle(	this.xAxis.MinimumScreenValue, this.yAxis.MinimumScreenValue,
									this.xAxis.MaximumScreenValue - this.xAxis.MinimumScreenValue,
									this.yAxis.MaximumScreenValue - this.yAxis.MinimumScreenValue);
			}
		}

		/// <summary>
		/// <para>Gets or sets space between the borders and the graph area. Set to zero to
		///	make the borders align within the client area.</para>
		///	</summary>
		public new Padding Margin
		{
			get
			{
				return base.Margin;
			}
			set
			{
				// Margin feeds GetScreenBounds, so the axes are updated at once.
				base.Margin = value;
				RecalcScreenBounds();
			}
		}

		#region iWheelOver Members

		bool iWheelOver.WheelChanged(int delta) 
		{
			// Returns false only while the mouse has not entered the control; otherwise it returns
			// true, even when zoom is off or the pointer is outside the plot rectangle.
			if(!insideGraph) 		return false;
			if(!zoomable) 			return true;		// zoomfunction not active
			// Integer division: a delta of 240 becomes 2 clicks, while a delta of 60 becomes 0 and
			// leaves the factor unchanged.
			delta /= 120;			// Mousewheel creep moves in clicks of 120

			if(CurrentMousePositionWithinGraph()) 
			{
				onDeltaCliks(delta);
			}

			return true;
		}

		#endregion				

		private void onDeltaCliks(int deltaClicks) 
		{
			// Each click changes the factor by 40% of its current value: from 2, one click up
			// gives 2.8, one down gives 1.2, and three down gives -0.4, which clamps to 1.
			float newZoomfactor = zoomfactor + zoomfactor*deltaClicks * 0.4f;			
			if(newZoomfactor <= 1) newZoomfactor = 1;
			if(newZoomfactor >= zoomFactorMax) newZoomfactor = zoomFactorMax;
			Zoomfactor = newZoomfactor;
		}

		/// <summary>
		/// The zoom factor that the graph is zoomed with. A zoom factor of 2 
		/// shows one half of the full graph area.
		/// </summary>
		[Category("Layout"), Description("The zoom factor that the graph is zoomed with. A zoom factor of 2 shows one half of the full graph area.")]
		public float Zoomfactor
		{
			get
			{
				return this.zoomfactor;
			}
			set
			{
				if(this.zoomable)
				{
					// When leaving the unzoomed state, the graph point under the mouse becomes the
					// zoom anchor for both axes.
					if (this.zoomfactor == 1 && value > 1)
					{
						// Uses the control's client coordinates, matching the axis screen bounds.
						this.xAxis.ZoomReferencePosition = this.xAxis.ToGraph(this.PointToClient(MousePosition).X);
						this.yAxis.ZoomReferencePosition = this.yAxis.ToGraph(this.PointToClient(MousePosition).Y);					
					}
				}
				// The value is stored first and then clamped, so 0.5 becomes 1, and 10 with a
				// maximum of 8 becomes 8.
				this.zoomfactor = value;              
				
				if(value < 1)
				{
					this.zoomfactor = 1;
				}
				if(value > zoomFactorMax)
				{
					this.zoomfactor = this.zoomFactorMax;
				}

				if(this.zoomable)
				{                               
					// Each axis gets the square root of the factor; a factor of 4 gives each axis
					// a zoom of 2.
					this.xAxis.Zoom = (float)Math.Sqrt(this.zoomfactor);
					this.yAxis.Zoom = (float)Math.Sqrt(this.zoomfactor);                    

					// When not zoomable, the factor is stored but the axes and display are left
					// unchanged.
					this.Invalidate();
				}
			}
		}           

		/// <summary>
		/// If set to true the graph area can be zoomed between 1 and ZoomFactorMax
		/// by means of the mouse scroll button or the Contrl. + vertical mouse move.
		/// </summary>
		[Category("Layout"), Description("If set to true the graph area can be zoomed between 1 and ZoomFactorMax by means of the mouse scroll button or the Contrl. + vertical mouse move.")]
		public bool Zoomable			
		{
			get{return this.zoomable;}
			set{
				// Turning zoom off forces the factor back to 1. The factor is reset before zoomable
				// is cleared, so the setter still updates the axis zoom.
				if(!value)
				{
					Zoomfactor = 1;
				}
				this.zoomable = value; 
			}
		}

		/// <summary>
		/// The maximum zoom factor when the graph is zoomable. Zoom range will 
		/// be between 1 and ZoomFactorMax.
		/// </summary>
		[Category("Layout"), Description("The maximum zoom factor when the graph is zoomable. Zoom range will be between 1 and ZoomFactorMax.")]
		public float ZoomFactorMax
		{
			get
			{
				return this.zoomFactorMax;
			}
			set
			{
				// The maximum is kept at 1 or more, and a current factor above it is lowered
				// through the public setter so the axes follow.
				this.zoomFactorMax = value;
                
				if(value < 1)
				{
					this.zoomFactorMax = 1;
				}
				if(this.Zoomfactor > this.zoomFactorMax)
				{
					this.Zoomfactor = this.zoomFactorMax;
				}
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			insideGraph = true;
			base.OnMouseEnter (e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			insideGraph = false;
			base.OnMouseLeave (e);
		}

		public bool ExplicitPaint
		{
			get
			{
				return explicitPaint;
			}
			set
			{
				explicitPaint = value;
				// UserPaint follows explicitPaint, and UpdateStyles applies the style change right
				// away.
				this.SetStyle(ControlStyles.UserPaint, this.explicitPaint);
				this.UpdateStyles();
			}
		}

		public virtual void PerformExplicitPaint()
		{
			// Paints only with a non-empty client area and explicit painting on: surfaces are
			// painted first, then flipped.
			if(this.ClientSize.Width > 0)
				if(this.ClientSize.Height > 0)
					if(this.explicitPaint)
					{
						base.PaintSurfaces();
						base.Flip();
					}
		}


		#endregion
		#region Event/Invalidators
		private void RecalcScreenBounds()
		{
			// Uses a rectangle at the origin with the full control size.
			RecalcScreenBounds(new Rectangle(new Point(0, 0), Size));
		}

		private void RecalcScreenBounds(Rectangle screenRect)
		{
			Rectangle bounds = this.GetScreenBounds(screenRect);

			this.xAxis.MinimumScreenValue = bounds.Left;
			this.xAxis.MaximumScreenValue = bounds.Right;

			this.yAxis.MinimumScreenValue = bounds.Top;
			this.yAxis.MaximumScreenValue = bounds.Bottom;
		}

		protected virtual Rectangle GetScreenBounds(Rectangle controlBounds)
		{
			// left holds the top-right pen's inset and bottom the bottom-left pen's inset: half
			// the width rounded up, plus 1. A pen of width 3 gives 3, and a pen of width 1 gives
			// 2.
			int left = (int)Math.Ceiling(this.topRightBorderPen.Width / 2.0f) + 1;
			int bottom = (int)Math.Ceiling(this.bottomLeftBorderPen.Width / 2.0f) + 1;

			// Example: a 200x100 control with margins 25,30,25,25, a top-right inset of 3 and a
			// bottom-left inset of 2 gives minX 27, maxX 170, minY 33 and maxY 71.
			int minX = controlBounds.Left + this.Margin.Left + bottom;
			int maxX = controlBounds.Right - this.Margin.Right - 2 - left;

			int minY = controlBounds.Top + this.Margin.Top + left;
			int maxY = controlBounds.Bottom - this.Margin.Bottom - 2 - bottom;
			// When the control is smaller than its margins, the width or height comes out
			// negative.
			Rectangle resultRect =  new Rectangle(minX, minY,
							  maxX - minX,
							  maxY - minY);
			
			return resultRect;

		}

		private void Axis_Invalidated(object sender, EventArgs e)
		{
			// combinedLayer is assigned after these subscriptions in Init, so the handler checks
			// for null.
			if(this.combinedLayer != null) 
				this.combinedLayer.Invalidate();
		}

		private void shapes_Invalidated(object sender, EventArgs e)
		{
			// Changes from a shape flagged Volatile skip the layer invalidation; any other sender,
			// including one that is not a Shape, invalidates the layer.
			Shape shape = sender as Shape;
			if(shape == null || !shape.Volatile)
			{
				if(this.combinedLayer != null) 
					combinedLayer.Invalidate();
			}

			if(!this.explicitPaint) 
				this.Invalidate();
		}

		private void Axis_InvalidatedVolatile(object sender, EventArgs e)
		{
			// Volatile axis changes only repaint the control and leave the layer as it is.
			if(!this.explicitPaint) 
				this.Invalidate();
		}
		#endregion 
		#region TopRightText
		/// <summary>
		/// The HFONT used for drawing the text
		/// </summary>
		internal IntPtr hTopRightTextFont				
		{
			get
			{
				// The handle is created from the control's Font on first use and then reused.
				if (this._hFont == IntPtr.Zero)
				{
					this._hFont = this.Font.ToHfont();
				}

				return this._hFont;
			}
		}

		public Font TopRightTextFont
		{
			get
			{
				return this.Font;
			}
			set
			{
				// Force font recalc
				if (this._hFont != IntPtr.Zero)
				{
					// Deleting and zeroing the old handle makes the next read of hTopRightTextFont
					// create one from the new font; this property sets the control's Font.
					NativeMethods.DeleteObject(this._hFont);
					this._hFont = IntPtr.Zero;
				}

				this.Font = value;
				this.combinedLayer.Invalidate();

			}
		}

		public Color TitleColor
		{
			get
			{
				return this.titleColor;
			}
			set
			{
				this.titleColor = value;  
				this.combinedLayer.Invalidate();
			}
		}


		public String Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;  
				this.combinedLayer.Invalidate();
			}
		}

		/// <summary>
		/// The HFONT used for drawing the text
		/// </summary>
		internal IntPtr hTitleFont				
		{
			get
			{
				if (this._hTitleFont == IntPtr.Zero)
				{
					// The title handle is created lazily from titleFont, kept separate from the
					// top-right text font.
					this._hTitleFont = this.titleFont.ToHfont();
				}

				return this._hTitleFont;
			}
		}

		public Font TitleFont
		{
			get
			{
				return this.titleFont;
			}
			set
			{
				// Force font recalc
				if (this._hTitleFont != IntPtr.Zero)
				{
					// Clearing the handle forces the next read of hTitleFont to create it from the
					// new font.
					NativeMethods.DeleteObject(this._hTitleFont);
					this._hTitleFont = IntPtr.Zero;
				}

				this.titleFont = value;
			}
		}

		public Color TopRightTextColor
		{
			get
			{
				return this.topRightTextColor;
			}
			set
			{
				this.topRightTextColor = value;             
				this.combinedLayer.Invalidate();
			}
		}

		public string TopRightText
		{
			get
			{
				return this.topRightText;
			}
			set
			{
				this.topRightText = value;  
				this.combinedLayer.Invalidate();
			}
		}

		public static void MoveAlign(string text, Font font, ref Point point, StringAlignment alignment, StringAlignment lineAlignment)
		{
			// Near/Near leaves the point unchanged without measuring the text; for 80x14 text,
			// Center/Far moves it by (-40, -14).
			if (alignment != StringAlignment.Near || lineAlignment != StringAlignment.Near)
			{
				Size screen = DirectDrawControl.ScreenMeasureString(text, font);
				switch (alignment)
				{
					case StringAlignment.Center:
					{
						point.Offset(-screen.Width/2, 0);
						break;
					}
					case StringAlignment.Far:
					{
						point.Offset(-screen.Width, 0);
						break;
					}
				}
				switch (lineAlignment)
				{
					case StringAlignment.Center:
					{
						point.Offset(0, -screen.Height/2);
						break;
					}
					case StringAlignment.Far:
					{
						point.Offset(0, -screen.Height);
						break;
					}
				}
			}
		}

		public bool Selected
		{
			get
			{
				return this.selected;
			}
			set
			{
				this.selected = value;  
				this.combinedLayer.Invalidate();
			}
		}

		#endregion TopRightText

		/// <summary>
		/// IPrintable impl
		/// </summary>
		public Control FormView
		{
			get
			{
				// Printing uses the control itself as its view.
				return this;
			}
		}

		#region D3D

		/// <summary>
		/// Handles the surface restoration.
		/// </summary>
		protected override void OnSurfaceRestored()
		{
			// Every shape is notified of the restored surface before the base handling runs.
			foreach(object s in ShapesInternal)
			{
				((Shape)s).SurfaceRestored();
			}

			base.OnSurfaceRestored();
		}
		#endregion

		#region ITransformer Members

		bool ITransformer.PrintInProgress
		{
			get
			{
				// The explicit interface member forwards to this control's own PrintInProgress
				// property.
				return this.PrintInProgress;
			}
			set
			{
				this.PrintInProgress = value;
			}
		}

		#endregion
	}
}
