/*
 * Extends the standard picker so it can show an empty value. Setting Value to DateTime.MinValue
 * blanks the display with a one-space custom format; any other value restores the format that was
 * saved when the picker was emptied. When an empty picker gets focus, it shows today so the user
 * can edit it. If focus leaves without the dropdown having opened and the value is still today,
 * the picker goes back to empty. Pressing Delete empties the picker and moves focus on, and
 * closing the dropdown while no mouse button is held restores the saved format.
 */
using System;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    internal class DateTimePicker : System.Windows.Forms.DateTimePicker
    {
        /// <summary>
        /// Format and custom format that were in effect when the picker was last emptied; they are
        /// restored when a real date is set again.
        /// </summary>
        private String oldCustomFormat;
        private DateTimePickerFormat oldFormat = DateTimePickerFormat.Long;

        /// <summary>
        /// True while the picker is shown empty; the Value getter then reports DateTime.MinValue
        /// whatever the underlying date is.
        /// </summary>
        private bool bIsNull;
        private bool dropped; 
        /// <summary>
        /// Set while the focus handler is changing the value and calling Select(), so a nested
        /// GotFocus does not run the handler again.
        /// </summary>
        private bool isGettingFocus;
        private bool deleting;


        public DateTimePicker()
        {
            GotFocus +=new EventHandler(DateTimePicker_GotFocus);
        }


        private void DateTimePicker_LostFocus(object sender, EventArgs e)
        {
            // Both handlers are removed here and added again on the next focus of an empty picker,
            // so each editing session subscribes them once.
            LostFocus -= new System.EventHandler(DateTimePicker_LostFocus);
            DropDown -= new System.EventHandler(DateTimePicker_DropDown);
            if (this.Value == DateTime.Today)
            {
                // Keep the DateTimePicker's selection empty if the user didn't pick a date.
                if (!dropped)
                    this.Value = DateTime.MinValue;
            }
        }


        private void DateTimePicker_DropDown(object sender, EventArgs e)
        {
            // When the DateTimePicker's dropdown is showing, mark it as active.
            DropDown -= new System.EventHandler(DateTimePicker_DropDown);
            dropped = true;
        }


        private void DateTimePicker_GotFocus(object sender, EventArgs e)
        {
            // Nothing happens while a Delete is being processed, so focus changes caused by
            // emptying the picker do not fill in today again.
            if (!isGettingFocus && !deleting)
            {
                isGettingFocus = true;
                try
                {
                    if (this.Value == DateTime.MinValue)
                    {
                        dropped = false;
                        DropDown += new System.EventHandler(DateTimePicker_DropDown);

                        LostFocus += new System.EventHandler(DateTimePicker_LostFocus);

                        // Since the user wants to edit the DateTimePicker, we need to give it a value.
                        Value = DateTime.Today;

                        Select();
                    }
                }
                finally
                {
                    isGettingFocus = false;
                }
            }
        }
        public new DateTime Value
        {
            get
            {
                if (bIsNull)
                    return DateTime.MinValue;
                return base.Value;
            }
            set
            {
                if (value == DateTime.MinValue)
                {
                    // The format is saved only on the first move to empty, so a second MinValue
                    // assignment cannot overwrite the saved format with the blank one. Example:
                    // with the Long format, setting MinValue saves Long and shows Custom " ";
                    // setting a date then restores Long.
                    if (bIsNull == false)
                    {
                        oldFormat = Format;
                        oldCustomFormat = CustomFormat;
                        this.bIsNull = true;
                    }
                    Format = DateTimePickerFormat.Custom;
                    CustomFormat = " ";
                    return;
                }
                else
                {
                    if (bIsNull == true)
                    {
                        this.Format = oldFormat;
                        this.CustomFormat = oldCustomFormat;
                        bIsNull = false;
                    }
                    base.Value = value;
                }
            }
        }

        protected override void OnCloseUp(System.EventArgs eventargs)
        {
            // The saved format is restored only when no mouse button is held at close-up; bIsNull
            // clears while the underlying date stays as it was.
            if (Control.MouseButtons == 0 && this.bIsNull == true)
            {
                this.Format = oldFormat;
                this.CustomFormat = oldCustomFormat;
                this.bIsNull = false;
            }
            base.OnCloseUp(eventargs);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.Delete)
                if (Value != DateTime.MinValue)
                {
                    deleting = true;

                    // The overridden Value is used, so the blank format and bIsNull are applied
                    // before focus moves to the next control.
                    Value = DateTime.MinValue;

                    SelectNextControl(this, true, true, true, true);

                    deleting = false;
                }
        }

    }
}
