/*
 * A spinner made of two SpinArrow children that raises IncreaseEvent or DecreaseEvent. A left
 * press on an arrow raises one step immediately and starts a RepeatClickTimer, which waits 500 ms
 * and then repeats every 100 ms until the button is released. The timer carries the step sign in
 * its Step field and passes it to onStep as EventArgs<int>; onStep picks the event by sign and
 * raises it once per unit of magnitude. Wheel input arrives through WheelChanged, and when
 * enableSilentMode is set, hovering over an arrow also steps. OnLayout sizes and places the arrows
 * according to orientation and ArrowSpacing.
 */
using System.Diagnostics.CodeAnalysis;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using BriteMex.LowLevelUtility;
    using BriteMex.GuiTools;

    public class SpinUpDown : UserControlNoDlgKeys, iWheelOver
    {
        /// <summary>
        ///     Occurs when Step is increased.
        /// </summary>
        public event EventHandler<EventArgs<bool>> IncreaseEvent;

        /// <summary>
        ///     Occurs when Step is decreased.
        /// </summary>
        public event EventHandler<EventArgs<bool>> DecreaseEvent;

        private Orientation orentation;
        /// <summary>
        /// Gap between the arrows as a percentage of the control's height (vertical) or width
        /// (horizontal).
        /// </summary>
        private int arrowSpacing;

        private System.ComponentModel.IContainer components;
        private SpinArrow arrIncrease;
        private SpinArrow arrDecrease;

        /// <summary>
        /// One timer is shared by both arrows; its Step sign records which arrow is repeating.
        /// </summary>
        private readonly RepeatClickTimer _repeatClickTimer = new RepeatClickTimer();
        private const int RepeatClickRepeatInterval = 100; // in ms
        private const int RepeatClickInitialDelay = 500; // in ms

        private void StartTimer()
        {
            _repeatClickTimer.Start();
        }

        private void StopTimer()
        {
            _repeatClickTimer.Stop();
        }

        /// <summary>
        /// Objective C style.  Return true to keep listening.  Return false to stop listening.
        /// </summary>
        /// <param name="delta"></param>
        public bool WheelChanged(int delta)
        {
            // Wheel deltas come in units of 120 per notch, and integer division gives whole steps:
            // 240 gives 2, -120 gives -1, and 60 gives 0, which raises nothing.
            delta /= 120;
            onStep(new EventArgs<int>(delta),false);  
            return true;
        }

        /// <summary>
        /// When true, hovering over an arrow steps and starts repetition just as a press does.
        /// </summary>
        public bool enableSilentMode { get; set; }

        public SpinUpDown()
        {
            this.InitializeComponent();

            this.orentation = Orientation.Vertical;
            this.arrowSpacing = 7;
            this._repeatClickTimer.Tick += RepeatClick;
        }

        /// <summary>
        ///     gets or sets the spinner orentation
        /// </summary>
        [DefaultValue("Orientation.Vertical")]
        [Category("Appearance")]
        public Orientation Orentation
        {
            get { return this.orentation; }
            set
            {
                this.orentation = value;
                // Reruns OnLayout so the arrows are resized to the new setting.
                this.PerformLayout();
            }
        }

        /// <summary>
        ///     gets or sets the Spacing between the arrow controls (in % from height, 0-100)
        /// </summary>
        [DefaultValue("7")]
        [Category("Appearance")]
        [Description("The Spacing betwen the arrows in %")]
        public int ArrowSpacing
        {
            get { return this.arrowSpacing; }
            set
            {
                this.arrowSpacing = value;
                this.PerformLayout();
            }
        }

        [Category("Appearance")]
        [Description("The Color of the Increase arrow")]
        public Color IncreaseColor
        {
            get { return this.arrIncrease.ArrowColor; }
            set { this.arrIncrease.ArrowColor = value; }
        }

        [Category("Appearance")]
        [Description("The Color of the decrease arrow")]
        public Color DecreaseColor
        {
            get { return this.arrDecrease.ArrowColor; }
            set { this.arrDecrease.ArrowColor = value; }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            if (this.orentation == Orientation.Vertical)
            {
                // Example with the designer size of 142×149 and 7%: space = 149*7/100 = 10 by
                // integer division, each arrow is (149-10)/2 = 69 high and 138 wide, and the lower
                // arrow's top is 79.
                int space = this.Height*this.arrowSpacing/100;

                this.arrIncrease.Direction = SpinArrow.ArrowDirection.Up;
                this.arrIncrease.Height = (this.Height - space)/2;
                this.arrIncrease.Width = (this.arrIncrease.Height)*2;
                this.arrIncrease.Top = 0;
                this.arrIncrease.Left = 0;

                this.arrDecrease.Direction = SpinArrow.ArrowDirection.Down;
                this.arrDecrease.Height = this.arrIncrease.Height;
                this.arrDecrease.Width = this.arrIncrease.Width;
                this.arrDecrease.Top = this.arrIncrease.Height + space;
                this.arrDecrease.Left = 0;
            }
            else
            {
                // Example with width 142: space = 9, each arrow is 66 wide and 132 high, and the
                // right arrow's left is 142-66 = 76.
                int space = this.Width*this.arrowSpacing/100;

                this.arrDecrease.Direction = SpinArrow.ArrowDirection.Left;
                this.arrDecrease.Width = (this.Width - space)/2;
                this.arrDecrease.Height = (this.arrDecrease.Width)*2;
                this.arrDecrease.Top = 0;
                this.arrDecrease.Left = 0;

                this.arrIncrease.Direction = SpinArrow.ArrowDirection.Right;
                this.arrIncrease.Height = this.arrDecrease.Height;
                this.arrIncrease.Width = this.arrDecrease.Width;
                this.arrIncrease.Top = 0;
                this.arrIncrease.Left = this.Width - this.arrIncrease.Width;
            }
        }

        /// <summary>
        ///     Protected method to raise the step event and hence set the control value.
        /// </summary>
        /// <param name="e">The EventArgs that contains the event data.</param>
        protected void onStep(EventArgs e, bool repeat)
        {
            // Only EventArgs<int> carries a step count; any other argument type is ignored.
            if (!(e is EventArgs<int>))
                return;

            EventHandler<EventArgs<bool>> raiseEvent;

            // Negative values decrease; zero or positive values increase, and zero raises nothing
            // because the loop below runs no times.
            if (((EventArgs<int>)e).Value < 0)
            {
                raiseEvent = DecreaseEvent;
            }
            else
            {
                raiseEvent = IncreaseEvent;
            }

            // Returns early when the chosen event has no subscribers.
            if(raiseEvent == null)
                return;

            // The same argument object goes to every raise; its Value tells handlers whether the
            // step came from repetition.
            var newEvent = new EventArgs<bool>(repeat);
            var delta = Math.Abs(((EventArgs<int>) e).Value);
            //Raise event the amount of times the wheel has been rotated
            for (var i = 0; i < delta; i++)
            {
                // Raise the event in a thread safe maner.
                raiseEvent(this, newEvent);
            }
        }

        private void arrIncrease_MouseHover(object sender, EventArgs e)
        {
            if (enableSilentMode == false)
                return;

            // The timer is stopped first so that restarting it begins again with the initial
            // delay.
            StopTimer();
            onStep(new EventArgs<int>(1), false);
            // The sign given to every later tick.
            _repeatClickTimer.Step = 1;
            _repeatClickTimer.Interval = RepeatClickInitialDelay;
            StartTimer();
        }
        private void arrDecrease_MouseHover(object sender, EventArgs e)
        {
            if (enableSilentMode == false)
                return;

            StopTimer();
            onStep(new EventArgs<int>(-1), false);
            _repeatClickTimer.Step = -1;
            _repeatClickTimer.Interval = RepeatClickInitialDelay;
            StartTimer();
        }

        /// <summary>
        /// Only the left button steps and repeats.
        /// </summary>
        private void arrIncrease_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            StopTimer();
            onStep(new EventArgs<int>(1), false);
            _repeatClickTimer.Step = 1;
            _repeatClickTimer.Interval = RepeatClickInitialDelay;
            StartTimer();
        }

        private void arrDecrease_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            StopTimer();
            onStep(new EventArgs<int>(-1), false);
            _repeatClickTimer.Step = -1;
            _repeatClickTimer.Interval = RepeatClickInitialDelay;
            StartTimer();
        }

        private void RepeatClick(object sender, EventArgs e)
        {
            // Checks the current global button state, so repetition also stops if the button was
            // released without a MouseUp reaching the arrow.
            if ((MouseButtons & MouseButtons.Left) == 0)
            {
                StopTimer();
                return;
            }
            try
            {
                // e is the EventArgs<int> built by RepeatClickTimer.OnTick from Step, so the
                // direction set on mouse down carries through.
                onStep(e, true);
            }
            catch (Exception)
            {
                // An exception from a handler stops repetition and is not rethrown.
                this.StopTimer();
            }

            // The first tick switches the interval from 500 to 100 ms; later ticks return here.
            if (_repeatClickTimer.Interval == RepeatClickRepeatInterval)
                return;

            // Stop and start so the shorter interval takes effect.
            StopTimer();
            _repeatClickTimer.Interval = RepeatClickRepeatInterval;
            StartTimer();
        }

        /// <summary>
        /// Shared by both arrows; releasing the left button ends repetition.
        /// </summary>
        private void arr_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            StopTimer();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.arrDecrease = new SpinArrow();
            this.arrIncrease = new SpinArrow();
            this.SuspendLayout();
            //
            // arrDecrease
            //
            this.arrDecrease.Direction = SpinArrow.ArrowDirection.Down;
            this.arrDecrease.Location = new Point(37, 75);
            this.arrDecrease.Margin = new Padding(0);
            this.arrDecrease.Name = "arrDecrease";
            this.arrDecrease.Size = new Size(69, 57);
            this.arrDecrease.TabIndex = 1;
            this.arrDecrease.Text = "Decrease ";
            this.arrDecrease.MouseDown += new MouseEventHandler(this.arrDecrease_MouseDown);
            this.arrDecrease.MouseUp += new MouseEventHandler(this.arr_MouseUp);
            this.arrDecrease.MouseHover += new System.EventHandler(this.arrDecrease_MouseHover);
            //
            // arrIncrease
            //
            this.arrIncrease.Direction = SpinArrow.ArrowDirection.Up;
            this.arrIncrease.Location = new Point(37, 10);
            this.arrIncrease.Name = "arrIncrease";
            this.arrIncrease.Size = new Size(69, 57);
            this.arrIncrease.TabIndex = 0;
            this.arrIncrease.Text = "Inc";
            this.arrIncrease.MouseDown += new MouseEventHandler(this.arrIncrease_MouseDown);
            this.arrIncrease.MouseUp += new MouseEventHandler(this.arr_MouseUp);
            this.arrIncrease.MouseHover += new System.EventHandler(this.arrIncrease_MouseHover);
            //
            // SpinUpDown
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.arrDecrease);
            this.Controls.Add(this.arrIncrease);
            this.Name = "SpinUpDown";
            this.Size = new Size(142, 149);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Timer whose Tick handlers receive an EventArgs&lt;int&gt; carrying Step in place of the
    /// usual empty arguments.
    /// </summary>
    internal class RepeatClickTimer : Timer
    {
        /// <summary>
        /// +1 or -1, set by the mouse handlers before the timer starts.
        /// </summary>
        public int Step = 0;

        protected override void OnTick(EventArgs e)
        {
            var args = new EventArgs<int>(Step);
            base.OnTick(args);
        }
    }
}
