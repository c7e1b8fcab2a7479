/*
 * Holds the tick marks and shapes of a graph and funnels every change into one Invalidated event
 * per collection, so the drawing side only has to subscribe to the collection. A TickMark raises
 * Invalidated from each property setter. TickMarkCollection and ShapeCollection subscribe to each
 * item as it enters and unsubscribe as it leaves, and they re-raise the item's event with the item
 * as sender. Changes to a collection itself (insertions, removals, clearing, font or colour) are
 * raised too, with the changed item or the collection as sender, so the sender's type alone does
 * not say what kind of change happened.
 */
namespace BriteMex.BaseGraph
{
    using System;
    using System.Collections;
    using System.Drawing;

    /// <summary>
    /// A tick mark of an axis: a grid line at Value with an optional label.
    /// </summary>
    public class TickMark
    {
        /// <summary>
        /// The shared system pen, so a tick mark made without one draws a light grey line; a caller
        /// that wants another width or dash style must pass its own Pen, because system pens cannot
        /// be changed.
        /// </summary>
        private Pen pen = Pens.LightGray;
        private string text;
        private bool alternatePosition;
        private bool isVolatile;

        public TickMark(float value, string text)
        {
            Value = value;
            // Null text is stored as an empty string, so Text never returns null. Value is set
            // through its property, but no handler can be attached yet, so the constructor raises
            // nothing.
            this.text = text ?? string.Empty;
        }

        // The forms the audiogram graphs (428) use: a grid line alone, and a label above
        // the plot (alternatePosition) or below it
        public TickMark(float value)
            : this(value, null)
        {
        }

        public TickMark(float value, string text, bool alternatePosition)
            : this(value, text)
        {
            this.alternatePosition = alternatePosition;
        }

        public TickMark(float value, string text, Pen pen)
            : this(value, text)
        {
            this.pen = pen;
        }

        private float value;

        /// <summary>Where the tick stands on its axis; moving it redraws the axis.</summary>
        public float Value
        {
            get { return value; }
            // Every setter raises Invalidated even when the new value equals the old one, so
            // setting a property repeatedly requests a redraw each time.
            set { this.value = value; OnInvalidated(); }
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; OnInvalidated(); }
        }

        public Pen Pen
        {
            get { return pen; }
            set { pen = value; OnInvalidated(); }
        }

        /// <summary>The label stands on the other side of the plot.</summary>
        public bool AlternatePosition
        {
            get { return alternatePosition; }
            set { alternatePosition = value; OnInvalidated(); }
        }

        /// <summary>Drawn with the volatile content (on every frame).</summary>
        public bool Volatile
        {
            get { return isVolatile; }
            set { isVolatile = value; OnInvalidated(); }
        }

        public event EventHandler Invalidated;

        private void OnInvalidated()
        {
            // With no subscriber the change is only stored.
            if (Invalidated != null)
                Invalidated(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The tick marks of an axis and the font and colour of their labels.
    /// </summary>
    public class TickMarkCollection : CollectionBase
    {
        /// <summary>
        /// Font and Color apply to every label of the axis; a TickMark carries only its own Pen.
        /// </summary>
        private Font font = SystemFonts.DefaultFont;
        private Color color = SystemColors.ControlText;

        public event EventHandler Invalidated;

        public Font Font
        {
            get { return font; }
            set { font = value; OnInvalidated(this); }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; OnInvalidated(this); }
        }

        /// <summary>
        /// Read-only here: to replace an entry, call Remove and then Insert, which keeps the item
        /// subscriptions in step.
        /// </summary>
        public TickMark this[int index]
        {
            get { return (TickMark)List[index]; }
        }

        public void Add(TickMark tickMark)
        {
            List.Add(tickMark);
        }

        public void Insert(int index, TickMark tickMark)
        {
            List.Insert(index, tickMark);
        }

        /// <summary>
        /// Adds to InnerList, which skips the CollectionBase hooks, so this method subscribes each
        /// mark itself. It then raises Invalidated once, with the collection as sender, instead of
        /// once per mark; for example, adding ten marks gives one redraw request.
        /// </summary>
        public void AddRange(TickMark[] tickMarks)
        {
            foreach (TickMark tickMark in tickMarks)
            {
                tickMark.Invalidated += TickMark_Invalidated;
                InnerList.Add(tickMark);
            }
            OnInvalidated(this);
        }

        public void Remove(TickMark tickMark)
        {
            List.Remove(tickMark);
        }

        /// <summary>
        /// Runs after Add or Insert has put the mark in the list; subscribing here is what lets a
        /// later change to the mark reach this collection's Invalidated.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            ((TickMark)value).Invalidated += TickMark_Invalidated;
            OnInvalidated(value);
        }

        /// <summary>
        /// Unsubscribing keeps a removed mark from raising this collection's event once it is gone;
        /// the removed mark is the sender.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            ((TickMark)value).Invalidated -= TickMark_Invalidated;
            OnInvalidated(value);
        }

        protected override void OnClearComplete()
        {
            OnInvalidated(this);
        }

        private void TickMark_Invalidated(object sender, EventArgs e)
        {
            OnInvalidated(sender);
        }

        private void OnInvalidated(object sender)
        {
            if (Invalidated != null)
                Invalidated(sender, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The shapes of a graph; Invalidated is raised when one changes, is added or is removed.
    /// </summary>
    public class ShapeCollection : CollectionBase
    {
        /// <summary>
        /// Used only by ToString, to tell collections apart while debugging; it plays no part in
        /// drawing.
        /// </summary>
        private readonly string debugString;

        public ShapeCollection(string debugString)
        {
            this.debugString = debugString;
        }

        public event EventHandler Invalidated;

        public Shape this[int index]
        {
            get { return (Shape)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Returns the new index; each call raises Invalidated through OnInsertComplete.
        /// </summary>
        public int Add(Shape shape)
        {
            return List.Add(shape);
        }

        /// <summary>
        /// Goes through Add, so unlike TickMarkCollection.AddRange it raises Invalidated once per
        /// shape.
        /// </summary>
        public void AddRange(Shape[] shapes)
        {
            foreach (Shape shape in shapes)
                Add(shape);
        }

        /// <summary>Adds the shapes of any list (e.g. a List of TextShape, or another ShapeCollection).</summary>
        public void AddRange(ICollection shapes)
        {
            // The foreach casts each element to Shape, so an element of another type throws
            // InvalidCastException part way through, and the shapes before it stay added.
            foreach (Shape shape in shapes)
                Add(shape);
        }

        public void Insert(int index, Shape shape)
        {
            List.Insert(index, shape);
        }

        public void Remove(Shape shape)
        {
            List.Remove(shape);
        }

        public bool Contains(Shape shape)
        {
            return List.Contains(shape);
        }

        public int IndexOf(Shape shape)
        {
            return List.IndexOf(shape);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((Shape)value).Invalidated += Shape_Invalidated;
            OnInvalidated(value);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((Shape)value).Invalidated -= Shape_Invalidated;
            OnInvalidated(value);
        }

        /// <summary>
        /// Replacing an entry through the indexer moves the subscription from the old shape to the
        /// new one; the new shape is the sender.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            ((Shape)oldValue).Invalidated -= Shape_Invalidated;
            ((Shape)newValue).Invalidated += Shape_Invalidated;
            OnInvalidated(newValue);
        }

        /// <summary>
        /// Runs before the list is emptied, while InnerList still holds the shapes, which is the
        /// last point at which they can be unsubscribed.
        /// </summary>
        protected override void OnClear()
        {
            foreach (Shape shape in InnerList)
                shape.Invalidated -= Shape_Invalidated;
        }

        protected override void OnClearComplete()
        {
            OnInvalidated(this);
        }

        private void Shape_Invalidated(object sender, EventArgs e)
        {
            OnInvalidated(sender);
        }

        private void OnInvalidated(object sender)
        {
            if (Invalidated != null)
                Invalidated(sender, EventArgs.Empty);
        }

        public override string ToString()
        {
            return debugString;
        }
    }
}
