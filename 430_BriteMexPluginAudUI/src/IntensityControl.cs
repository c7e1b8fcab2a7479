/*
 * User control that shows a value and its unit as two labels, with optional bracket labels around
 * the value and a stimulus picture. StimOn switches the background image and the picture on or off
 * together. Brackets only stores its flag and forces a repaint, and the Paint handler then shows
 * or hides both bracket labels to match.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Summary description for IntensityControl.
    /// </summary>
	public class IntensityControl : UserControlNoDlgKeys

	{
		private System.Windows.Forms.Label unitLabel;
		private System.Windows.Forms.Label valueLabel;
		private System.Windows.Forms.PictureBox stimPictureBox;
		private System.Windows.Forms.Label leftBracketLabel;
		private System.Windows.Forms.Label rightBracketLabel;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Both flags start false, so the control first shows no background image, no picture and
		/// no brackets.
		/// </summary>
		private bool stimOn = false;
		private bool brackets = false;
		
		public IntensityControl()
		{
			InitializeComponent();
			stimPictureBox.Visible = false;
            Paint += new PaintEventHandler(IntensityControl_Paint);
		}

		private void IntensityControl_Paint(object sender, PaintEventArgs e)
		{
			// Visibility is applied on each paint rather than in the setter, so the brackets
			// always follow the current flag when the control is drawn.
			if (brackets)
			{
				leftBracketLabel.Visible = true;
				rightBracketLabel.Visible = true;
			}
			else
			{
				leftBracketLabel.Visible = false;
				rightBracketLabel.Visible = false;
			}
		}

        /// <summary>
        /// Gets and sets the value of the label.
        /// </summary>
		public string Value
		{
			get
			{
				return valueLabel.Text;
			}
			set
			{
				valueLabel.Text = value;
			}
		}

        /// <summary>
        /// Gets and sets the unit of the label.
        /// </summary>
        public string Unit
        {
            get
            {
                return unitLabel.Text;
            }
            set
            {
                unitLabel.Text = value;
            }
        }

        /// <summary>
        /// Gets and sets wehther the value indicates the intensity of the stimulus (activated)
        /// </summary>
        public bool StimOn
        {
            get
            {
                return stimOn;
            }
            set
            {
                // Only a real change does any work. Each switch to on builds a new Bitmap from the
                // embedded resource res.soundOnBackground.png, looked up relative to this type's
                // namespace; switching off removes the image.
                if (value != stimOn)
                {
                    stimOn = value;
                    if (this.stimOn)
                    {
                        this.BackgroundImage = new System.Drawing.Bitmap(GetType(), "res.soundOnBackground.png");
                    }
                    else
                    {
                        this.BackgroundImage = null;
                    }
                    stimPictureBox.Visible = this.stimOn;
                    // Update paints the invalidated areas at once instead of waiting for the
                    // message loop.
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets and sets wether the value is valid and should be displayed including a surrounding bracket.
        /// </summary>
        public bool Brackets
		{
			get
			{
				return brackets;
			}
			set
			{
                // Refresh invalidates and repaints at once, which runs the Paint handler that
                // applies the new bracket visibility.
                if (brackets != value)
                {
                    brackets = value;
                    Refresh();
                }
			}
		}

		public Font UnitFont
		{
			get
			{
				return unitLabel.Font;
			}
			set
			{
			}
		}

		public Font ValueFont
		{
			get
			{
				return valueLabel.Font;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets access to the control containing the stimulus image (hicks icon).
		/// </summary>
		public PictureBox PictureBoxStimulus
		{
			// Returns the picture box itself, so callers can change its image or layout directly.
			get
			{
				return stimPictureBox;
			}
		}

		#region Component Designer generated code
		protected override void Dispose( bool disposing )
		{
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
			var resources = new ComponentResourceManager(typeof(IntensityControl));
            this.unitLabel = new System.Windows.Forms.Label();
            this.valueLabel = new System.Windows.Forms.Label();
            this.stimPictureBox = new System.Windows.Forms.PictureBox();
            this.leftBracketLabel = new System.Windows.Forms.Label();
            this.rightBracketLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.stimPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // unitLabel
            // 
            resources.ApplyResources(this.unitLabel, "unitLabel");
            this.unitLabel.BackColor = System.Drawing.Color.Transparent;
            this.unitLabel.Name = "unitLabel";
            // 
            // valueLabel
            // 
            this.valueLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.valueLabel, "valueLabel");
            this.valueLabel.Name = "valueLabel";
            // 
            // stimPictureBox
            // 
            resources.ApplyResources(this.stimPictureBox, "stimPictureBox");
            this.stimPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.stimPictureBox.Name = "stimPictureBox";
            this.stimPictureBox.TabStop = false;
            // 
            // leftBracketLabel
            // 
            this.leftBracketLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.leftBracketLabel, "leftBracketLabel");
            this.leftBracketLabel.Name = "leftBracketLabel";
            // 
            // rightBracketLabel
            // 
            resources.ApplyResources(this.rightBracketLabel, "rightBracketLabel");
            this.rightBracketLabel.BackColor = System.Drawing.Color.Transparent;
            this.rightBracketLabel.Name = "rightBracketLabel";
            // 
            // IntensityControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.unitLabel);
            this.Controls.Add(this.rightBracketLabel);
            this.Controls.Add(this.stimPictureBox);
            this.Controls.Add(this.leftBracketLabel);
            this.Controls.Add(this.valueLabel);
            this.Name = "IntensityControl";
            ((System.ComponentModel.ISupportInitialize)(this.stimPictureBox)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#endregion
    }

}
