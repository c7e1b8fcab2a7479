/*
 * Runs the reference microphone calibration wizard as a modal dialog. The caller's page controls
 * go into a WizardForm, whose title comes from the shared message resources and whose icon is
 * scaled from an embedded bitmap. When the dialog closes, the calibration object is stopped and
 * cleaned up before the form is disposed, and the dialog result is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BriteMex.Utility;
using BriteMex.Plugin.Shared.Vsm.UI.ConfigurationCalibration;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;

namespace BriteMex.Plugin.Shared.Vsm.UI.Process
{
	//------------------------------------------------------------------------
	/// <summary>
	/// Dialog main class. Shows form and controls according to
	/// server thread messages and progress
	/// </summary>
	//------------------------------------------------------------------------
	public class MicCalibrationWizard
	{
		ResourceManager resources = new ResourceManager(typeof(MicCalibrationWizard));
		
		//----------------------------------------------------------------------------
		private MicCalibrationWizard()
		{
		}
		
		//----------------------------------------------------------------------------
		/// <summary>
		/// Show wizard modal
		/// </summary>
		//----------------------------------------------------------------------------
		public static DialogResult ShowDialog(IWin32Window owner, ControlCollection grpPages, IRefMicCalibration refMicCalibration, RefMicCalibrationWizard wiz)
		{
			DialogResult result;
			
			using (WizardForm wizardForm = new WizardForm())
			{
				wizardForm.Pages = grpPages;
				wizardForm.Text = OdsResourceManager.Instance.GetString("strMicCalibrationWizardHeadLine");
				// The embedded bitmap is scaled to 32 pixels high before it is turned into an icon
				// handle.
				wizardForm.Icon = Icon.FromHandle(ScaleBitmap(new  Bitmap(typeof(MicCalibrationWizard),"res.refmic.bmp"), 32).GetHicon());
				result = wizardForm.ShowDialog (owner);
				// Stop and cleanup run after the dialog closes, whatever its result, and inside
				// the using block, so before the form is disposed.
				wiz.StopCalibration();
				wiz.CleanUp();
			}
			GC.Collect();
			return result;
		}

        public static Bitmap ScaleBitmap(Bitmap sourceBmp, int height) {
            // Width keeps the aspect ratio and is truncated: a 64x48 source at height 32 gives
            // 64*32/48 = 42.67, so the target is 42x32.
            Size newSize = new System.Drawing.Size((int)(sourceBmp.Width * (float)height / sourceBmp.Height), height);
            Bitmap targetBmp = new Bitmap(newSize.Width, newSize.Height);
            Graphics g = Graphics.FromImage(targetBmp);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            Rectangle targetRect = new Rectangle(Point.Empty, newSize);
            // Draws the whole source into the full target rectangle, so the image is stretched
            // with the high-quality settings set above.
            g.DrawImage(sourceBmp, targetRect, 0, 0, sourceBmp.Width, sourceBmp.Height, GraphicsUnit.Pixel);
            return targetBmp;
        }

	}
}
