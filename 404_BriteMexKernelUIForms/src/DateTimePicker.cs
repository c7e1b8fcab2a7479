/*
 * Extends the WinForms date-time picker so that DateTime.MinValue acts as an empty value. Setting
 * it blanks the display with a single-space custom format, and Value then reports MinValue until a
 * real date is set. Focusing an empty picker fills in today's date and arms one-shot DropDown and
 * LostFocus handlers. If focus leaves while the date is still today and the calendar was never
 * opened, the field goes back to empty. The Delete key empties the field and moves focus onward,
 * and closing the calendar drops the empty state.
 */
using System;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Forms {
    /// <summary>
    /// A derived control that allows to use the datetime picker as if it was
    /// allowing the entry of null-values.
    /// </summary>
    internal class DateTimePicker : System.Windows.Forms.DateTimePicker {
        /// <summary>
        /// Format and custom format in effect before the control went empty; they are restored when
        /// a real date is set.
        /// </summary>
        private string oldCustomFormat;
        /// <summary>
        /// When true, Value reports MinValue even though base.Value still holds a date.
        /// </summary>
        private bool bIsNull;
        /// <summary>
        /// Set when the calendar was opened during the current focus visit; it keeps LostFocus from
        /// blanking a date the user picked.
        /// </summary>
        private bool dropped;
        /// <summary>
        /// Guards against re-entry, since the Value change and Select inside the handler can raise
        /// GotFocus again.
        /// </summary>
        private bool isGettingFocus;
        /// <summary>
        /// True while Delete empties the field, so GotFocus does not refill it with today during
        /// that step.
        /// </summary>
        private bool deleting;
        private System.Windows.Forms.DateTimePickerFormat oldFormat = System.Windows.Forms.DateTimePickerFormat.Long;

        public DateTimePicker() {
            this.GotFocus += new EventHandler( DateTimePicker_GotFocus );
        }

        /// <summary>
        /// Both handlers are removed first, so each fires at most once per focus visit. The date is
        /// blanked only if it still equals today and the calendar was not opened.
        /// </summary>
        private void DateTimePicker_LostFocus( object sender, EventArgs e ) {
            this.LostFocus -= new EventHandler( this.DateTimePicker_LostFocus );
            this.DropDown -= new EventHandler( this.DateTimePicker_DropDown );
            if ( this.Value == DateTime.Today ) {
                if ( !this.dropped ) {
                    this.Value = DateTime.MinValue;
                }
            }
        }

        private void DateTimePicker_DropDown( object sender, EventArgs e ) {
            this.DropDown -= new EventHandler( this.DateTimePicker_DropDown );
            this.dropped = true;
        }

        private void DateTimePicker_GotFocus( object sender, EventArgs e ) {
            if ( !this.isGettingFocus && !this.deleting ) {
                this.isGettingFocus = true;
                try {
                    // Only an empty picker gets today's date.
                    if ( this.Value == DateTime.MinValue ) {
                        this.dropped = false;
                        this.DropDown += new EventHandler( DateTimePicker_DropDown );
                        this.LostFocus += new EventHandler( DateTimePicker_LostFocus );
                        this.Value = System.DateTime.Today;
                        this.Select();
                    }
                }
                finally {
                    this.isGettingFocus = false;
                }
            }
        }

        /// <summary>
        /// Specifies the current date/time value assigned to the control. If value is set to
        /// System.DateTime.MinValue, the checkbox will not be checked, otherwise it will be.
        /// </summary>
        public new DateTime Value {
            get {
                if ( this.bIsNull ) {
                    return DateTime.MinValue;
                }
                else {
                    return base.Value;
                }
            }
            set {
                if ( value == DateTime.MinValue ) {
                    // The format is saved only on the first transition to empty, so repeated
                    // MinValue assignments do not overwrite it with the Custom format.
                    if ( !bIsNull ) {
                        this.oldFormat = Format;
                        this.oldCustomFormat = CustomFormat;
                        bIsNull = true;
                    }
                    this.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
                    this.CustomFormat = " ";
                }
                else {
                    if ( this.bIsNull ) {
                        this.Format = this.oldFormat;
                        this.CustomFormat = this.oldCustomFormat;
                        this.bIsNull = false;
                    }
                    base.Value = value;
                }
            }
        }

        protected override void OnCloseUp( EventArgs eventargs ) {
            if ( Control.MouseButtons == MouseButtons.None && this.bIsNull ) {
                // The control lost focus and the user didn't re-focus it by clicking on it.
                // Let us reinstate the old format and custom format now.
                this.Format = this.oldFormat;
                this.CustomFormat = this.oldCustomFormat;
                // The flag is cleared without touching base.Value, so Value then returns whatever
                // date the base control holds.
                this.bIsNull = false;
            }
            base.OnCloseUp( eventargs );
        }

        protected override void OnKeyDown( KeyEventArgs e ) {
            base.OnKeyDown( e );
            // Checked after base handling; Delete on an already empty field does nothing.
            if ( e.KeyCode == Keys.Delete && Value != DateTime.MinValue ) {
                this.deleting = true;
                this.Value = System.DateTime.MinValue;
                // Moves forward to the next tab stop, searching nested controls and wrapping
                // around.
                this.SelectNextControl( this, true, true, true, true );
                this.deleting = false;
            }
        }
    }
}
