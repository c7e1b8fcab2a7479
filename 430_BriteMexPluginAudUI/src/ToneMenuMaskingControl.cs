/*
 * Edits a tone point's level and masking in two text boxes. Level and Masking parse the box text
 * to int?, and assigning null clears and disables a box. Enter in either box raises PointModified,
 * and Tab at the edge of the pair raises TabOut so the parent can move focus. When the control is
 * selected, focus goes to masking if Shift is held, otherwise to level.
 */
#region Using...

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Plugin;

using BriteMex.MeasureControl;

#endregion

namespace BriteMex.Plugin.Aud.UI
{
	public class ToneMenuMaskingControl : MeasureControl.MeasureFormControl
	{
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tBMasking;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tBLevel;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(System.Windows.Forms.Keys vKey);

        
		public ToneMenuMaskingControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			
			// Remove any context menu for the text boxes
			tBLevel.ContextMenu = new System.Windows.Forms.ContextMenu();
			tBMasking.ContextMenu = new System.Windows.Forms.ContextMenu();
			// PreviewKeyDown can mark Tab as an input key, so Tab reaches tB_KeyDown instead of
			// going to normal dialog navigation.
			tBMasking.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(tB_PreviewKeyDown);
			tBLevel.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(tB_PreviewKeyDown);			
		}
		

		public event EventHandler<EventArgs<bool>> TabOut;
		/// <summary>
		/// TabOut fires for forward Tab from masking, Shift+Tab from level, or either direction
		/// from a box whose partner is disabled. The argument is true only when Shift is the sole
		/// modifier, so Ctrl+Shift+Tab passes false. Nothing happens when TabOut has no subscriber.
		/// </summary>
		private void tB_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Tab && this.TabOut != null)
			{
				if (
					((e.Modifiers & Keys.Shift) != Keys.Shift && sender == this.tBMasking) || 
					((e.Modifiers & Keys.Shift) == Keys.Shift && sender == this.tBLevel)
					||
					((e.Modifiers & Keys.Shift) != Keys.Shift && sender == this.tBLevel && !this.tBMasking.Enabled) || 
					((e.Modifiers & Keys.Shift) == Keys.Shift && sender == this.tBMasking && !this.tBLevel.Enabled)
					)
				{
					this.TabOut(this, new EventArgs<bool>(e.Modifiers == Keys.Shift));
					e.IsInputKey = true;	
				}

			}
		}

		public event System.EventHandler PointModified;
				
		/// <summary>
		/// Returns null for text that is not an integer, for example "" or "12a".
		/// </summary>
		private int? Parse2Int(string inStr)
		{
			int outInt;
			if (int.TryParse(inStr, out outInt))
				return outInt;
			else
				return null;
		}

		[Browsable(false)]
		public int? Level
		{
			get
			{
				return this.Parse2Int(this.tBLevel.Text);
			}
			set
			{
				this.tBLevel.Text = value.HasValue ? value.ToString() : "";
				this.tBLevel.Enabled = value.HasValue;
			}
		}

		[Browsable(false)]
		public int? Masking
		{
			get
			{
				return this.Parse2Int(this.tBMasking.Text);
			}
			set
			{
				this.tBMasking.Text = value.HasValue ? value.ToString() : "";
				this.tBMasking.Enabled = value.HasValue;
			}
		}

		/// <summary>
		/// Re-enables the masking box without changing its text.
		/// </summary>
		public void EnableMasking()
		{
			this.tBMasking.Enabled = true;
		}

		public void SetFocusOnLevel()
		{
			this.tBLevel.Focus();
		}

        public void SetFocusOnMasking()
		{
			this.tBMasking.Focus();
		}

		protected override void Select(bool directed, bool forward)
		{
			base.Select (directed, forward);
            // The 0x8000 bit of GetAsyncKeyState is set while the key is down, so entering with
            // Shift+Tab lands on masking and a plain entry lands on level.
            if ((GetAsyncKeyState(Keys.ShiftKey) & 0x8000) != 0)
            {
                this.SetFocusOnMasking();
            }
            else
            {
                this.SetFocusOnLevel();
            }
        }

		private void tB_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter raises PointModified only when it has a subscriber, and the key press is
			// suppressed; Tab is always suppressed here.
			if (e.KeyCode == Keys.Return && this.PointModified != null)
			{
				this.PointModified(this, new EventArgs());
				e.Handled = e.SuppressKeyPress = true;
			}
			
			if (e.KeyCode == Keys.Tab)
			{
				e.Handled = e.SuppressKeyPress = true;
			}
		}
		
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToneMenuMaskingControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.tBMasking = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.label6 = new System.Windows.Forms.Label();
            this.tBLevel = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label4, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label8, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.label2);
            this.flowLayoutPanel1.Controls.Add(this.tBMasking);
            this.flowLayoutPanel1.Controls.Add(this.label3);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tBMasking
            // 
            resources.ApplyResources(this.tBMasking, "tBMasking");
            this.tBMasking.Name = "tBMasking";
            this.tBMasking.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tB_KeyDown);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.label6);
            this.flowLayoutPanel2.Controls.Add(this.tBLevel);
            this.flowLayoutPanel2.Controls.Add(this.label7);
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tBLevel
            // 
            resources.ApplyResources(this.tBLevel, "tBLevel");
            this.tBLevel.Name = "tBLevel";
            this.tBLevel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tB_KeyDown);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // ToneMenuMaskingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ToneMenuMaskingControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
