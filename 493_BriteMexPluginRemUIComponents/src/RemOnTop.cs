/*
 * Hosts two borrowed controls, a view and an optional control panel, in a toolbar window that
 * stays on top. Each control comes from a ControlHandler through BorrowControl and goes back
 * through ReleaseControl when it is replaced or when the form is disposed, since the designer's
 * Dispose calls DisposeComponents. Toolbar events from the test modality combo, the open REM
 * button and the save button are raised again as this form's own events. ShowForm either shows the
 * window on its own, topmost and in the taskbar, or gives it a native owner window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.MeasureControl;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using System.Runtime.InteropServices;
using BriteMex.Plugin;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Rem.UI.Components
{
	public partial class RemOnTop : MeasureForm
	{
		public event EventHandler<EventArgs<TestModality>> TM_Changed;
		public event EventHandler EnableOpenRemCalibration;
		public event EventHandler SaveDataImcOnTopMode;
		private ControlHandler viewControlHandler;
		private Control viewControl;
		private ControlHandler controlPanelControlHandler;
		private PublicProcessKeyPreviewPanel controlPanelControl;
		private bool isDisposed;
		/// <summary>
		/// The SetWindowLong index that sets a window's owner, used by SetNativeOwner.
		/// </summary>
		private const int GWL_HWNDPARENT = -8;


		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		/// <summary>
		/// The ImageList is set after InitializeComponent, so the ImageKey names used later (such
		/// as MeasureLeft or OpenRem) are looked up in it. The control panel stays hidden until
		/// ControlPanelControlHandler gets a handler.
		/// </summary>
		public RemOnTop()
		{
			InitializeComponent();

			onTopToolStrip.ImageList = ToolStripCommon.ImgToolbarOnTop;

			this.toolStripTM_ComboBox.Initialize();
			this.toolStripTM_ComboBox.TM_Changed += new EventHandler<EventArgs<TestModality>>(this.toolStripTM_ComboBox_TM_Changed);
			this.controlPanelPanel.Visible = false;
			this.toolStripTM_ComboBox.DropDownClosed += new EventHandler(this.toolStripTM_ComboBox_DropDownClosed);
			this.controlPanelPanel.MinimumSize = new System.Drawing.Size(139, 100
			);

		}

		/// <summary>
		/// Turns the event's client point into screen coordinates and passes it to
		/// MouseWheelHandler instead of letting the base class handle the wheel.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			Point p = PointToScreen(new Point(e.X, e.Y));
			MouseWheelHandler.AppWheelProc(p.X, p.Y, e.Delta);
		}

		private void toolStripTM_ComboBox_TM_Changed(object sender, EventArgs<TestModality> e)
		{
			if (this.TM_Changed != null)
				this.TM_Changed(sender, e);
		}

		private void AddControl(Control container, Control control)
		{
			container.Controls.Add(control);
			control.Dock = DockStyle.Fill;
		}

		private void RemoveControl(Control container, Control control)
		{
			container.Controls.Remove(control);
		}

		/// <summary>
		/// Runs from Dispose(true). Borrowed controls are taken out of the panels first, so the
		/// form's own disposal does not dispose them. isDisposed is what IsDisposed returns.
		/// </summary>
		private void DisposeComponents()
		{
			this.ReleaseViewControl();
			this.ReleaseControlPanelControl();
			this.isDisposed = true;
			GC.Collect();
		}

		/// <summary>
		/// Gives focus back to the hosted view once the modality list closes.
		/// </summary>
		private void toolStripTM_ComboBox_DropDownClosed(object sender, EventArgs e)
		{
			this.viewControl.Focus();
		}

		private void toolStripButtonEnableOpenRem_Click(object sender, EventArgs e)
		{
			if (this.EnableOpenRemCalibration != null)
			{
				EnableOpenRemCalibration(this, EventArgs.Empty);
			}
		}

		private void toolStripButtonSaveData_Click(object sender, EventArgs e)
		{
			if (this.SaveDataImcOnTopMode != null)
			{
				this.SaveDataImcOnTopMode(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// In ImcMode, closing by the user is cancelled and the window stays open. Other close
		/// reasons go to the base handler.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing && this.ImcMode)
			{
				e.Cancel = true;
			}
			else
			{
				base.OnFormClosing(e);
			}

		}

		private bool showControlPanel = true;

		#region Public methods

		/// <summary>
		/// With no owner, the window is topmost and shown in the taskbar. With an owner, the native
		/// owner is set after Show, once the window handle exists.
		/// </summary>
		public IWin32Window ShowForm(IWin32Window owner = null)
		{
			TopMost = (owner == null);
			ShowInTaskbar = (owner == null);
			Show();
			ResumeLayout(false);
			PerformLayout();
			if (owner != null)
			{
				SetNativeOwner(owner.Handle);
			}
			return this;
		}

		public void SetNativeOwner(IntPtr ownerHandle)
		{
			SetWindowLong(Handle, GWL_HWNDPARENT, ownerHandle);
		}

		public void UpdateMeasurementEarSelection(EarStates measurementEarSelection, FittingMode fittingMode)
		{
			switch (measurementEarSelection)
			{
				case EarStates.Left:
					this.toolStripButtonEarSelect.ImageKey = "MeasureLeft";
					break;
				case EarStates.Right:
					this.toolStripButtonEarSelect.ImageKey = "MeasureRight";
					break;
				// When both ears are selected, the image changes only in RealEar mode. In any
				// other mode the previous image stays.
				case EarStates.Both:
					if (fittingMode == FittingMode.RealEar)
					{
						this.toolStripButtonEarSelect.ImageKey = "MeasureBoth";
					}
					break;
			}
		}

		public void UpdateOpenRemCalibration(bool enabled)
		{
			// The tooltip is the same in both states. Only the image shows whether open REM is
			// enabled.
			this.toolStripButtonEnableOpenRem.ToolTipText = StringResources.strSwitchToOpenRem;
			if (enabled)
			{
				this.toolStripButtonEnableOpenRem.ImageKey = "OpenRem";
			}
			else
			{
				this.toolStripButtonEnableOpenRem.ImageKey = "ClosedRem";
			}
		}

		public void EnableMeasurementDependentOnTopItems(bool enabled)
		{
			this.toolStripButtonEarSelect.Enabled = enabled;
		}

		#endregion


		#region Public property

		public TestModality SelectedTM
		{
			get
			{
				return toolStripTM_ComboBox.SelectedTM;
			}

			set
			{
				toolStripTM_ComboBox.SelectedTM = value;
			}
		}

		public ToolStripEx ToolStrip
		{
			get
			{
				return this.onTopToolStrip;
			}
		}


		public bool ShowOpenRemToolbarButton
		{
			get { return this.toolStripButtonEnableOpenRem.Visible; }
			set { this.toolStripButtonEnableOpenRem.Visible = value; }
		}

		public bool ShowSaveDataToolbarButton
		{
			get { return this.toolStripButtonSaveData.Visible; }
			set { this.toolStripButtonSaveData.Visible = value; }
		}


		public ControlHandler ViewControlHandler
		{
			set
			{
				ReleaseViewControl();
				if (value != null)
				{
					this.viewControlHandler = value;
					this.viewControl = this.viewControlHandler.BorrowControl();
					AddControl(this.viewPanel, this.viewControl);
					this.viewControl.Focus();
				}
			}
		}

		/// <summary>
		/// Hiding docks the view to fill the form and sets the width to the view width plus 10.
		/// Showing puts the view to the right of the panel. For example, with a 139 px panel in a
		/// 600 px form, the view is 461 px wide and its height is the form height minus the toolbar
		/// height minus 20.
		/// </summary>
		public bool ShowControlPanel
		{
			get
			{
				return showControlPanel;
			}
			set
			{
				showControlPanel = value;
				if (!showControlPanel)
				{
					controlPanelPanel.Visible = showControlPanel;
					viewPanel.Left = 0;
					viewPanel.Dock = DockStyle.Fill;
					Size = new Size(viewPanel.Width + 10, Height);
					return;
				}
				this.controlPanelPanel.Visible = showControlPanel;
				this.viewPanel.Left = this.controlPanelPanel.Right;
				this.viewPanel.Width = this.Width - this.controlPanelPanel.Width;
				this.viewPanel.Height = this.Height - this.onTopToolStrip.Height - 20;
				this.viewPanel.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
				this.Size = new System.Drawing.Size(this.controlPanelPanel.Width + this.viewPanel.Width, this.Height);
				this.OnResize(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Hides or shows every toolbar item whose Tag, as a string, equals onTopMode.
		/// </summary>
		public bool DisableOnTopModeToolBtn
		{
			set
			{
				foreach (ToolStripItem item in this.onTopToolStrip.Items)
				{
					if (item.Tag != null && item.Tag.ToString() == "onTopMode")
					{
						item.Visible = !value;
					}
				}
			}
		}
		/// <summary>
		/// The borrowed control must be a PublicProcessKeyPreviewPanel, or the cast throws.
		/// Visibility is set on every path, so passing null hides the panel, and it shows only when
		/// showControlPanel is also true.
		/// </summary>
		public ControlHandler ControlPanelControlHandler
		{
			set
			{
				ReleaseControlPanelControl();
				if (value != null)
				{
					this.controlPanelControlHandler = value;
                    this.controlPanelControl = (PublicProcessKeyPreviewPanel)controlPanelControlHandler.BorrowControl();
					AddControl(this.controlPanelPanel, this.controlPanelControl);
					this.controlPanelControl.Focus();
				}
				this.controlPanelPanel.Visible = value != null && showControlPanel;
			}
		}

		/// <summary>
		/// Does nothing if no view is borrowed. The handler gets its control back before the
		/// control is removed from viewPanel.
		/// </summary>
		public void ReleaseViewControl()
		{
			if (this.viewControlHandler != null)
			{
				this.viewControlHandler.ReleaseControl();
				RemoveControl(this.viewPanel, this.viewControl);
				this.viewControlHandler = null;
			}
		}

		public void ReleaseControlPanelControl()
		{
			if (this.controlPanelControlHandler != null)
			{
				this.controlPanelControlHandler.ReleaseControl();
				RemoveControl(this.controlPanelPanel, this.controlPanelControl);
				this.controlPanelControlHandler = null;
			}
		}


		public bool IsDisposed
		{
			get { return this.isDisposed; }
		}

		/// <summary>
		/// Setting this to true turns on ImcMode in the combo as well. Setting it to false never
		/// turns it off there.
		/// </summary>
		public bool ImcMode
		{
			get { return this.imcmode; }
			set
			{
				this.imcmode = value;
				if (this.ImcMode)
				{
					this.toolStripTM_ComboBox.ImcMode = true;
				}
			}
		}
		private bool imcmode;
		#endregion

	}
}
