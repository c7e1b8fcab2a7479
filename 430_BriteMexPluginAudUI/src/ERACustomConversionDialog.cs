/*
 * Lets the user edit two frequency-keyed conversion tables, one for ABR and one for ASSR, through
 * one row of numeric text boxes per table. The constructor fills each box from its table by
 * dividing the stored value by ten and rounding. The Validating handlers write each accepted entry
 * back into the stored tables, multiplied by ten, or remove the key when a box is emptied.
 * Out-of-range or unparsable input cancels validation and shows an error naming the frequency, so
 * focus stays in that box. The EraConversionTable properties return the stored tables;
 * NumericTextBox filters keystrokes and parses the entered text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.MeasureControl;
using BriteMex.Utility;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    public class ERACustomConversionDialog : MeasureForm
    {
        /// <summary>
        /// Edits from the Validating handlers are written into these fields, and the
        /// EraConversionTable properties return them.
        /// </summary>
        private ERAConversionTable eraConversionTableABR;
        private ERAConversionTable eraConversionTableASSR;
        private NumericTextBox[] customABRTextboxes;
        private NumericTextBox[] customASSRTextboxes;
        /// <summary>
        /// Table keys and box order. strFrequencies holds the matching column caption at the same
        /// index, so both arrays must keep the same length and order.
        /// </summary>
        private int[] frequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        private string[] strFrequencies = { "125", "250", "500", "750", "1k", "1.5k", "2k", "3k", "4k", "6k", "8k" };
        private Label[] customABRLabels;
        private Label[] customASSRLabels;

        /// <summary>
        /// Unit labels go in the outer columns of each table layout: dB in column 0 of the box row,
        /// Hz after the last frequency in the caption row.
        /// </summary>
        private Label ABRdBLabel = new Label();
        private Label ASSRdBLabel = new Label();

        private Label ABRHzLabel = new Label();
        private Label ASSRHzLabel = new Label();

        private string helpNamespace;
        private string helpKeyword;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel customABRTextboxPanel;
        private System.Windows.Forms.TableLayoutPanel customASSRTextboxPanel;
        private System.Windows.Forms.Label horizontalLine;
        private System.Windows.Forms.Label customabrheadlabel;
        private System.Windows.Forms.Label customassrheadlabel;
        private System.Windows.Forms.Button okbutton;
        private System.Windows.Forms.Button cancelbutton;
        private System.Windows.Forms.Button helpbutton;
        private System.Windows.Forms.Label errorLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ERACustomConversionDialog"/> class.
        /// </summary>
        /// <param name="eraConversionTableABR">The era conversion table ABR.</param>
        /// <param name="eraConversionTableASSR">The era conversion table ASSR.</param>
        public ERACustomConversionDialog(ERAConversionTable eraConversionTableABR, ERAConversionTable eraConversionTableASSR)
        {
            // InitializeComponent must run first, because the layout panels, head labels and
            // buttons it creates are filled in below.
            this.InitializeComponent();
            this.Text = StringResource.EraConversionDialogHeader;

            // With 11 frequencies this sizes the box and label arrays to 11 and places the Hz
            // label in column 12.
            int numFrequencies = frequencies.Length;
            this.eraConversionTableABR = eraConversionTableABR;
            this.eraConversionTableASSR = eraConversionTableASSR;

            // Layout is suspended while the boxes and labels are added and resumed at the end, so
            // the panels are laid out once.
            this.SuspendLayout();

            this.Controls.Add(this.customABRTextboxPanel);
            customABRTextboxes = new NumericTextBox[numFrequencies];
            this.customABRLabels = new Label[numFrequencies];

            this.customabrheadlabel.Text = StringResource.AbrHeadLine;
            ABRdBLabel.Text = StringResource.dB + ":";
            ABRdBLabel.Dock = DockStyle.Bottom;
            ABRHzLabel.Text = StringResource.Hz;
            ABRHzLabel.Dock = DockStyle.Left;

            for (int i = 0; i < numFrequencies; i++)
            {
                this.customABRTextboxes[i] = new NumericTextBox();
                this.customABRTextboxes[i].Size = new Size(30, 20);
                this.customABRTextboxes[i].Name = "textbox_" + frequencies[i].ToString();
                // The Tag carries the int frequency, so the shared Validating handler knows which
                // table key to update.
                this.customABRTextboxes[i].Tag = frequencies[i];
                this.customABRTextboxes[i].TabIndex = i;
                this.customABRTextboxes[i].Visible = true;

                // A frequency missing from the table shows an empty box; emptying a box later
                // removes that key again.
                if (!eraConversionTableABR.ContainsKey(frequencies[i]))
                {
                    this.customABRTextboxes[i].Text = "";
                }
                else
                {
                    // Stored values are in tenths of the shown unit: through cBTodB a stored 25 is
                    // shown as 3 and -25 as -3.
                    this.customABRTextboxes[i].Text = cBTodB(eraConversionTableABR[frequencies[i]]).ToString();
                }

                // A box validates when focus leaves it; the cancel button has CausesValidation
                // off, so it can close the dialog even while a box holds invalid text.
                this.customABRTextboxes[i].Validating += customABRTextboxes_Validating;
                // Boxes occupy row 0 from column 1 on, leaving column 0 for the dB label.
                this.customABRTextboxPanel.Controls.Add(this.customABRTextboxes[i], i + 1, 0);
            }

            // Frequency captions go in row 1, directly under their boxes.
            for (int i = 0; i < numFrequencies; i++)
            {
                this.customABRLabels[i] = new Label();
                this.customABRLabels[i].Size = new Size(30, 20);
                this.customABRLabels[i].Name = "label" + frequencies[i].ToString();
                this.customABRLabels[i].Text = this.strFrequencies[i];
                this.customABRLabels[i].Visible = true;
                this.customABRTextboxPanel.Controls.Add(this.customABRLabels[i], i + 1, 1);
            }

            this.customABRTextboxPanel.Controls.Add(ABRdBLabel, 0, 0);

            this.customABRTextboxPanel.Controls.Add(ABRHzLabel, numFrequencies + 1, 1);


            // The ASSR block repeats the ABR setup with its own panel, arrays and handler.
            this.Controls.Add(this.customASSRTextboxPanel);
            customASSRTextboxes = new NumericTextBox[numFrequencies];
            this.customASSRLabels = new Label[numFrequencies];

            this.customassrheadlabel.Text = StringResource.AssrHeadLine;
            ASSRdBLabel.Text = StringResource.dB + ":";
            ASSRdBLabel.Dock = DockStyle.Bottom;
            ASSRHzLabel.Text = StringResource.Hz;
            ASSRHzLabel.Dock = DockStyle.Left;

            for (int i = 0; i < numFrequencies; i++)
            {
                this.customASSRTextboxes[i] = new NumericTextBox();
                this.customASSRTextboxes[i].Size = new Size(30, 20);
                this.customASSRTextboxes[i].Name = "textbox_" + frequencies[i].ToString();
                this.customASSRTextboxes[i].Tag = frequencies[i];
                this.customASSRTextboxes[i].TabIndex = i;
                this.customASSRTextboxes[i].Visible = true;

                if (!eraConversionTableASSR.ContainsKey(frequencies[i]))
                {
                    this.customASSRTextboxes[i].Text = "";
                }
                else
                {
                    this.customASSRTextboxes[i].Text = cBTodB(eraConversionTableASSR[frequencies[i]]).ToString();
                }

                this.customASSRTextboxes[i].Validating += customASSRTextboxes_Validating;
                this.customASSRTextboxPanel.Controls.Add(this.customASSRTextboxes[i], i + 1, 0);
            }

            for (int i = 0; i < numFrequencies; i++)
            {
                this.customASSRLabels[i] = new Label();
                this.customASSRLabels[i].Size = new Size(30, 20);
                this.customASSRLabels[i].Name = "label" + frequencies[i].ToString();
                this.customASSRLabels[i].Text = this.strFrequencies[i];
                this.customASSRLabels[i].Visible = true;
                this.customASSRTextboxPanel.Controls.Add(this.customASSRLabels[i], i + 1, 1);
            }

            this.customASSRTextboxPanel.Controls.Add(ASSRdBLabel, 0, 0);
            this.customASSRTextboxPanel.Controls.Add(ASSRHzLabel, numFrequencies + 1, 1);


            this.cancelbutton.Text = StringResource.Cancel;
            this.okbutton.Text = StringResource.Ok;
            this.helpbutton.Text = StringResource.Help;

            // Used both by the help button and by the F1 HelpRequested handler.
            HelpNamespace = HelpNamespaceProvider.HelpNamespace;
            HelpKeyword = HelpInfo.nHleHlConversionHelp;

            this.ResumeLayout();
        }

        /// <summary>
        /// Gets the ABR conversion table.
        /// </summary>
        public ERAConversionTable EraConversionTableABR
        {
            get { return eraConversionTableABR; }
        }

        /// <summary>
        /// Gets the ASSR conversion table.
        /// </summary>
        public ERAConversionTable EraConversionTableASSR
        {
            get { return eraConversionTableASSR; }
        }

        #region Description
        /// <summary>
        /// Get or set the Help Namespace of this component.
        /// </summary>
        [Category("Misc")]
        [Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            get { return helpNamespace; }
            set { helpNamespace = value; }
        }

        /// <summary>
        /// Get or set the Help Keyword of this component.
        /// </summary>
        [Category("Misc")]
        [Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }
        #endregion

        /// <summary>
        /// Accepts empty text or whole dB from -99 to 99; any other input ends in the error branch
        /// at the bottom or in the catch.
        /// </summary>
        private void customABRTextboxes_Validating(object sender, CancelEventArgs e)
        {
            NumericTextBox numTxtBox = (NumericTextBox)sender;
            // The Tag set in the constructor is the frequency, used as the table key.
            int frequency = (int)numTxtBox.Tag;

            try
            {
                // Empty text means no entry, so the key is removed and the error display cleared.
                // This test must come before IntValue, which returns -999 for empty text.
                if (numTxtBox.Text == "")
                {
                    if (eraConversionTableABR.ContainsKey(frequency))
                    {
                        eraConversionTableABR.Remove(frequency);
                    }

                    this.errorLabel.Text = "";
                    ((NumericTextBox)sender).ForeColor = Color.Black;
                    return;
                }
                else
                {
                    if (numTxtBox.IntValue >= -99 && numTxtBox.IntValue < 100)
                    {
                        // Writes only when the box differs from the rounded stored value, so
                        // leaving an unchanged box keeps the finer stored value; a stored 25 shown
                        // as 3 is not replaced by 30.
                        if (!eraConversionTableABR.ContainsKey(frequency) || cBTodB(eraConversionTableABR[frequency]) != numTxtBox.IntValue)
                        {
                            // Stored back in tenths: 7 becomes 70, -99 becomes -990.
                            eraConversionTableABR[frequency] = numTxtBox.IntValue * 10;
                        }
                        errorLabel.Text = "";
                        ((NumericTextBox)sender).ForeColor = Color.Black;
                        return;
                    }
                }
            }
            catch
            {
                // int.Parse throws for text the key filter lets through but that is no number,
                // such as "-" alone or "5-", or for values beyond int range; these are reported
                // like an out-of-range value.
                e.Cancel = true;
                this.errorLabel.Text = string.Format(StringResource.EraErrorLabel, numTxtBox.Tag);
                ((NumericTextBox)sender).ForeColor = Color.Red;
                return;
            }


            // Reached for numbers outside -99..99, such as 100 or -100; Cancel keeps focus in the
            // box, and the red text marks it.
            e.Cancel = true;
            this.errorLabel.Text = string.Format(StringResource.EraErrorLabel, numTxtBox.Tag);
            ((NumericTextBox)sender).ForeColor = Color.Red;
        }

        /// <summary>
        /// Same rules as the ABR handler, applied to the ASSR table.
        /// </summary>
        private void customASSRTextboxes_Validating(object sender, CancelEventArgs e)
        {
            NumericTextBox numTxtBox = (NumericTextBox)sender;
            int frequency = (int)numTxtBox.Tag;

            try
            {
                if (numTxtBox.Text == "")
                {
                    if (eraConversionTableASSR.ContainsKey(frequency))
                    {
                        eraConversionTableASSR.Remove(frequency);
                    }

                    this.errorLabel.Text = "";
                    ((NumericTextBox)sender).ForeColor = Color.Black;
                    return;
                }
                else
                {
                    if (numTxtBox.IntValue >= -99 && numTxtBox.IntValue < 100)
                    {
                        if (!eraConversionTableASSR.ContainsKey(frequency) || cBTodB(eraConversionTableASSR[frequency]) != numTxtBox.IntValue)
                        {
                            eraConversionTableASSR[frequency] = numTxtBox.IntValue * 10;
                        }
                        errorLabel.Text = "";
                        ((NumericTextBox)sender).ForeColor = Color.Black;
                        return;
                    }
                }
            }
            catch
            {
                e.Cancel = true;
                this.errorLabel.Text = string.Format(StringResource.EraErrorLabel, numTxtBox.Tag);
                ((NumericTextBox)sender).ForeColor = Color.Red;
                return;
            }


            e.Cancel = true;
            this.errorLabel.Text = string.Format(StringResource.EraErrorLabel, numTxtBox.Tag);
            ((NumericTextBox)sender).ForeColor = Color.Red;
        }

        private void helpbutton_Click(object sender, EventArgs e)
        {
            // The button has no HelpEventArgs, so null is passed; F1 requests pass their real
            // event through the HelpRequested handler below.
            ShowHelp(null);
        }

        private void ShowHelp(HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), this.HelpNamespace, this.HelpKeyword, hlpevent);
        }

        /// <summary>
        /// Handles the HelpRequested event of the ERACustomConversionDialog control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="hlpevent">The <see cref="System.Windows.Forms.HelpEventArgs"/> instance containing the event data.</param>
        private void ERACustomConversionDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.ShowHelp(hlpevent);
        }

        /// <summary>
        /// Divides by ten and rounds half away from zero. cB must have a value, since cB.Value
        /// throws InvalidOperationException on null.
        /// </summary>
        private int? cBTodB(int? cB)
        {
            float f = cB.Value > 0 ? 1.0f : -1.0f;

            // Examples: 25 gives 2.5+0.5=3; -25 gives -2.5-0.5=-3; 24 gives 2.9, truncated to 2; 0
            // takes the negative branch, and -0.5 truncates to 0.
            return (int)(cB.Value * 0.1f + 0.5f * f);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components when present, then lets the base form dispose itself
            // and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ERACustomConversionDialog));
            this.customABRTextboxPanel = new System.Windows.Forms.TableLayoutPanel();
            this.horizontalLine = new System.Windows.Forms.Label();
            this.customabrheadlabel = new System.Windows.Forms.Label();
            this.customassrheadlabel = new System.Windows.Forms.Label();
            this.okbutton = new System.Windows.Forms.Button();
            this.cancelbutton = new System.Windows.Forms.Button();
            this.helpbutton = new System.Windows.Forms.Button();
            this.errorLabel = new System.Windows.Forms.Label();
            this.customASSRTextboxPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // customABRTextboxPanel
            // 
            resources.ApplyResources(this.customABRTextboxPanel, "customABRTextboxPanel");
            this.customABRTextboxPanel.Name = "customABRTextboxPanel";
            // 
            // horizontalLine
            // 
            this.horizontalLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.horizontalLine, "horizontalLine");
            this.horizontalLine.Name = "horizontalLine";
            // 
            // customabrheadlabel
            // 
            resources.ApplyResources(this.customabrheadlabel, "customabrheadlabel");
            this.customabrheadlabel.Name = "customabrheadlabel";
            // 
            // customassrheadlabel
            // 
            resources.ApplyResources(this.customassrheadlabel, "customassrheadlabel");
            this.customassrheadlabel.Name = "customassrheadlabel";
            // 
            // okbutton
            // 
            resources.ApplyResources(this.okbutton, "okbutton");
            this.okbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okbutton.Name = "okbutton";
            this.okbutton.UseVisualStyleBackColor = true;
            // 
            // cancelbutton
            // 
            resources.ApplyResources(this.cancelbutton, "cancelbutton");
            this.cancelbutton.CausesValidation = false;
            this.cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelbutton.Name = "cancelbutton";
            this.cancelbutton.UseVisualStyleBackColor = true;
            // 
            // helpbutton
            // 
            resources.ApplyResources(this.helpbutton, "helpbutton");
            this.helpbutton.Name = "helpbutton";
            this.helpbutton.UseVisualStyleBackColor = true;
            this.helpbutton.Click += new System.EventHandler(this.helpbutton_Click);
            // 
            // errorLabel
            // 
            resources.ApplyResources(this.errorLabel, "errorLabel");
            this.errorLabel.ForeColor = System.Drawing.Color.Red;
            this.errorLabel.Name = "errorLabel";
            // 
            // customASSRTextboxPanel
            // 
            resources.ApplyResources(this.customASSRTextboxPanel, "customASSRTextboxPanel");
            this.customASSRTextboxPanel.Name = "customASSRTextboxPanel";
            // 
            // ERACustomConversionDialog
            // 
            this.AcceptButton = this.okbutton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelbutton;
            this.Controls.Add(this.customASSRTextboxPanel);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.helpbutton);
            this.Controls.Add(this.cancelbutton);
            this.Controls.Add(this.okbutton);
            this.Controls.Add(this.customassrheadlabel);
            this.Controls.Add(this.customabrheadlabel);
            this.Controls.Add(this.horizontalLine);
            this.Controls.Add(this.customABRTextboxPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ERACustomConversionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ERACustomConversionDialog_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// Text box that drops key presses other than digits, the culture's negative sign, backspace
    /// and, when enabled, decimal or group separators and space. It checks characters only, not
    /// their order, so callers must still handle parse failures.
    /// </summary>
    public class NumericTextBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// Both default to false, so a box created as in the dialog accepts only digits, the
        /// negative sign and backspace.
        /// </summary>
        private bool allowSpace;
        private bool allowDecimal;

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.KeyPress"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyPressEventArgs"></see> that contains the event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Call the OnKeyPress method inherited from Control.
            base.OnKeyPress(e);

            // Save the current culture object.
            System.Globalization.NumberFormatInfo numberFormatInfo = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;

            // Store the decimal, group, and negative sign symbols.
            string decimalStr = numberFormatInfo.NumberDecimalSeparator;
            string groupStr = numberFormatInfo.NumberGroupSeparator;
            // Only a single-character negative sign can match, since keyInput is always one
            // character.
            string negativeStr = numberFormatInfo.NegativeSign;

            // Convert the key that was pressed to a string.
            string keyInput = e.KeyChar.ToString();

            // Fix the group string so it can be identified as different symbols.
            if (groupStr == '\u00A0'.ToString())
            {
                // Change non-breaking spaces to normal spaces for computer.
                groupStr = " ";
            }

            // Branches that accept a key simply leave Handled false; only the final else
            // suppresses the character.
            if (Char.IsDigit(e.KeyChar))
            {
                // If the char is a digit, let it go through.
            }
            // If the key has the decimal or group separator value.
            else if (this.allowDecimal && (keyInput.Equals(decimalStr) || keyInput.Equals(groupStr)))
            {
                // Let the keystroke go through.
            }
            // Allow the user to enter the key for the character by which negative values are
            // preceded, as specified by the CurrentInfo.NegativeSign property.
            // If the key has the negative sign value.
            else if (keyInput.Equals(negativeStr))
            {
                // Let the keystroke go through.
            }
            // Allow the backspace key.
            else if (e.KeyChar == (char)8)
            {
                // Let the keystroke go through.
            }
            else if (this.allowSpace && e.KeyChar == ' ')
            {
                // If allowed, let the space go through.
            }
            else
            {
                // If it was none of the previous cases, the keystroke is invalid,
                // and will not be processed.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Gets the int value.
        /// </summary>
        /// <value>
        /// The int value.
        /// </value>
        public int IntValue
        {
            get
            {
                // Empty text yields -999 instead of throwing, so callers must test for empty text
                // before trusting the value, as the validating handlers do.
                if (Text == "")
                {
                    return -999;
                }

                // Parses with the current culture and throws FormatException or OverflowException
                // on text such as "-" or "99999999999".
                return int.Parse(this.Text);
            }
        }

        /// <summary>
        /// Gets the decimal value.
        /// </summary>
        /// <value>
        /// The decimal value.
        /// </value>
        public decimal DecimalValue
        {
            get
            {
                // Unlike IntValue, empty text is not special-cased here, so it throws
                // FormatException.
                return decimal.Parse(this.Text);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="NumericTextBox"/> allows a Space to be written.
        /// </summary>
        /// <value>
        ///   <c>true</c> if allow space; otherwise, <c>false</c>.
        /// </value>
        public bool AllowSpace
        {
            get { return allowSpace; }
            set { allowSpace = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow delimiter].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow decimal]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowDecimal
        {
            get { return allowDecimal; }
            set { allowDecimal = value; }
        }
    }

}
