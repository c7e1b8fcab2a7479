/*
 * Provides a numeric entry cell. It wraps a text box that accepts only digits, control characters
 * and, when allowed, a minus sign. On Validating it checks the value against MinValue..MaxValue
 * and shows an error on the Parent control through errorProvider1. Enter raises SaveManuelEntry,
 * Escape raises CancelManuelEntry, and Tab or Shift+Tab raise FocusNextField with true or false.
 * Each accepted keystroke raises PointChanged. While disabled, the inner box is hidden and the
 * control paints the text itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI
{
	// Delegate to get IsAllEmpty from SpeechTableViewControl. By this you can check if 
	// all values are empty in Table and the empty value is allowed in one textbox.
	public delegate bool IsAllEmptyDelegate();

	public partial class SpeechManuelEntryTextBox : MeasureFormControl
	{
		/// <summary>
		/// The default range -10..120 matches the DefaultValue attributes. The designer's MaxLength
		/// of 3 still allows input such as "-10".
		/// </summary>
		private int minValue = -10;
		private int maxValue = 120;
		private bool allowBlank = true;
		/// <summary>
		/// Used only when the text is empty and allowBlank is false.
		/// </summary>
		private IsAllEmptyDelegate isAllEmpty;

		#region Events

		public event EventHandler<EventArgs<bool>> FocusNextField;

        public event EventHandler SaveManuelEntry;

        public event EventHandler CancelManuelEntry;

		public event EventHandler PointChanged;


		#endregion Events

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SpeechManuelEntryTextBox"/> class.
		/// </summary>
		public SpeechManuelEntryTextBox()
		{
			InitializeComponent();
		}

        /// <summary>
        /// On Got Focus, Focus TextBox
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnGotFocus(EventArgs e)
        {
            this.textBox1.Focus();
        }

		#endregion Constructor

		#region Properties

		/// <summary>
		/// The getter reads the inner box. The setter writes both the base text and the inner box
		/// text, then repaints.
		/// </summary>
		public override string Text
		{
            get
		    {
                return textBox1.Text;
		    }
            set
            {
                base.Text = value;
                textBox1.Text = value;
                Invalidate();
            }
		}

        public bool AllowMinus { get; set; }

		[DefaultValue(-10)]
		public int MinValue
		{
			get
			{
				return this.minValue;
			}

			set
			{
				// The setter does not check the value against MaxValue; if MinValue is above
				// MaxValue, every number fails validation.
				if (this.minValue != value)
				{
					this.minValue = value;
				}
			}
		}

		[DefaultValue(120)]
		public int MaxValue
		{
			get
			{
				return this.maxValue;
			}

			set
			{
				if (this.maxValue != value)
				{
					this.maxValue = value;
				}
			}
		}

		[DefaultValue(true)]
		public bool AllowBlank
		{
			get
			{
				return this.allowBlank;
			}

			set
			{
				this.allowBlank = value;
			}
		}

		[Browsable(false)]
		public IsAllEmptyDelegate IsAllEmpty
		{
			get
			{
				return this.isAllEmpty;
			}

			set
			{
				this.isAllEmpty = value;
			}
		}

		/// <summary>
		/// Gets or sets the error provider1.
		/// </summary>
		/// <value>The error provider1.</value>
		[Browsable(false)]
		public ErrorProvider ErrorProvider1
		{
			// ValidateNumberInRange and onCancelManualEntry use errorProvider1 without a null
			// check, so a provider has to be assigned here before the box validates or is
			// cancelled.
			get { return this.errorProvider1; }
            set { this.errorProvider1 = value; }
		}

		#endregion Properties

		#region Overrides

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			this.textBox1.Font = this.Font;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

          	// The inner box is visible only while the control is enabled; when disabled, OnPaint
          	// draws the text instead.
          	textBox1.Visible = Enabled;

			// turn double-buffering off so Windows Forms can use its fancy new theming system!
			SetStyle(ControlStyles.UserPaint, !Enabled);
			UpdateStyles();

			// Enabled gives WhiteSmoke and disabled gives White.
			BackColor = (Enabled) ? Color.WhiteSmoke : Color.White;
			Invalidate();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// The inner box width follows the control, so the right-aligned text stays at the
			// right edge.
			this.textBox1.Width = this.Width;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The text is read from the inner box, which still holds it while hidden.
			string text = this.textBox1.Text;
			base.OnPaint(e);

			// everything is handled by the TextBox by default
		    if (textBox1.Visible ) 
        		return;
        
        	// text is not editable; re-draw it right-aligned
        	using (Brush brush = new SolidBrush(this.ForeColor))
        	{
        		SizeF size = e.Graphics.MeasureString(text, textBox1.Font);
        		// The text is right-aligned 2 pixels past the edge and placed one third down the
        		// spare height. For example, a height of 18 and a text height of 15 give a top of
        		// 1.
        		float left = ClientRectangle.Width - size.Width + 2;
        		float top = (ClientRectangle.Height - size.Height) / 3;
        		e.Graphics.DrawString(text, textBox1.Font, brush, left, top);
        	}
        }

		#endregion Overrides

		#region Eventsignaling

		protected virtual void onFocusNextField(EventArgs<bool> e)
		{
			if (FocusNextField != null)
			{
				FocusNextField(this, e);
			}
		}

        protected virtual void onSaveManualEntry(EventArgs e)
        {
            if (SaveManuelEntry != null)
            {
                SaveManuelEntry(this, e);
            }
        }

        protected virtual void onCancelManualEntry(EventArgs e)
        {
            if (CancelManuelEntry != null)
            {
                // The error is cleared only when a cancel handler is subscribed.
                errorProvider1.SetError(this.Parent, "");
                CancelManuelEntry(this, e);
            }
        }

		#endregion Eventsignaling

		#region Eventhandler

		private void textBox1_KeyDown(object sender, KeyEventArgs e)
		{
			// Return saves and stops there, so it is never also treated as Escape.
			if (e.KeyCode == Keys.Return)
			{
                onSaveManualEntry(EventArgs.Empty);
				return;
			}

			if (e.KeyCode == Keys.Escape)
			{
				this.onCancelManualEntry(EventArgs.Empty);
			}
		}

		private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			// For example, 'a' is dropped, Backspace passes as a control character, and '-' passes
			// only with AllowMinus. PointChanged fires before the character is inserted, so
			// handlers still see the previous text.
			if (!(Char.IsDigit(e.KeyChar) || Char.IsControl(e.KeyChar))
                && !(AllowMinus && e.KeyChar == '-'))
			{ 
				e.Handled = true;
				// do not store anything in unknown key pressed
				return;
			}

		    if (null != this.PointChanged)
		    {
		        this.PointChanged(sender, e);
		    }

		}

		private void textBox1_FocusNext(object sender, EventArgs e)
		{
			// true means Tab (next field) and false means Shift+Tab (previous field).
			onFocusNextField(new EventArgs<bool>(true));
		}

		private void textBox1_FocusPrev(object sender, EventArgs e)
		{
			onFocusNextField(new EventArgs<bool>(false));
		}


		/// <summary>
		/// ValidateNumberInRange
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ValidateNumberInRange(object sender, CancelEventArgs e)
		{
            // Any earlier error is cleared first, so a now-valid value removes the error mark.
            errorProvider1.SetError(this.Parent, "");
			// Blank text passes if allowBlank is set or isAllEmpty returns true. Otherwise it
			// falls through to parsing, which fails on empty text and shows the error.
			if (string.IsNullOrEmpty(textBox1.Text))
			{
				if (this.allowBlank)
				{
					return;
				}

				if (null != this.isAllEmpty && this.isAllEmpty())
				{
					return;
				}
			}

            int result;
            // With the default range, "130" and "-11" fail and "-5" passes. On failure, e.Cancel
            // keeps the focus in the box and the whole text is selected for retyping.
            if (!int.TryParse(this.textBox1.Text, out result)
				|| result < this.minValue || result > this.maxValue)
			{
				string msg = string.Format(StringResource.TSEditOutOfRange,
				                    			   this.minValue,
				                    			   this.maxValue);
				e.Cancel = true;
				this.textBox1.Select(0, this.textBox1.Text.Length);
                errorProvider1.SetError(this.Parent, msg);
			}
		}
		#endregion Eventhandler
	}

}
