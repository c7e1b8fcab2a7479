/*
 * Shared toolbar helpers. Two image lists are built lazily and kept statically, keyed by the
 * ToolBarImageIndex strings: one holds 24x24 images and the other is sized 16x16 for the on-top
 * toolbar. Every caller gets the same instance after the first read. MoveToolStripItems swaps
 * buttons between two tool strips. Two buttons match when the text of their Tag parses to the same
 * ToolStripButtonTypes value. The swapped items exchange positions and Alignment, and their images
 * are reapplied.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using BriteMex.Utility;
namespace BriteMex.Plugin.Rem.UI.Components
{
    internal class ToolStripCommon
    {
        /// <summary>
        /// Both fields stay null until their property is first read, then hold the built list for
        /// the rest of the process.
        /// </summary>
        private static ImageList imgToolbar;
        private static ImageList imgToolbarOnTop;
        /// <summary>
        /// These are ImageList keys, not positions: items find an image by this string.
        /// Numeric-looking keys such as "3" are plain text, so the missing "5" and "11" leave no
        /// empty slots.
        /// </summary>
        internal struct ToolBarImageIndex
        {
            public const string ViewLeft = "0";
            public const string ViewRight = "1";
            public const string ViewBoth = "2";
            public const string ScaleSpl = "3";
            public const string ScaleGain = "4";
            public const string Occlusion = "6";
            public const string Monitoring = "7";
            public const string Legend = "8";
            public const string Calibration = "9";
            public const string OnTopView = "10";
            public const string FittingDetails = "FittingDetails";
            public const string ScaleREIG = "12";
            public const string AveragingPercent = "13";
            public const string AveragingAverage = "14";
            public const string ScalePAA = "15";
            public const string ScaleHl = "16";
            public const string ScaleResponse = "17";
            public const string OTMControlPanelButton = "OnTopModeControlPanelButton";
            public const string Delta = "deltaIcon";            
            public const string OnTarget = "onTargetIcon";            
            public const string MeasureLeft = "MeasureLeft";
            public const string MeasureRight = "MeasureRight";
            public const string MeasureBoth = "MeasureBoth";
            public const string SaveData = "SaveData";
            public const string OpenRem = "OpenRem";
            public const string ClosedRem = "ClosedRem";
            public const string RealEar = "RealEar";
            public const string Coupler = "Coupler";
            public const string DeviceSelection = "DeviceSelection";
            public const string GetOldRecd = "GetOldRecd";
            public const string LiveVideoOtoscopy = "LiveVideoOtoscopyIcon";
            public const string ParkingSensor = "ParkingSensor";
        }

        /// <summary>
        /// A toolbar item's Tag text is parsed against these names with Enum.TryParse, which is
        /// case-sensitive here and also accepts numbers: a Tag of "leftView" or "3" both give
        /// leftView, since none is 0, viewMode 1, viewModeScale 2 and leftView 3.
        /// </summary>
        public enum ToolStripButtonTypes
        {
            none,
            viewMode,
            viewModeScale,
            leftView,
            bothView,
            rightView,
            occlusion,
            monitoring,
            legend,
            tubeCalibration,
            onTopMode,
            signalDebug,
            measEar,
            delta,
            onTarget,
            liveDataOtoscopy,
            fittingDetails,
            savedata,
            openRem,
            recd,
            deviceSelection,
            oldRecdData,
			parkingSensor,
        }

        /// <summary>
        /// For each tagged source item, finds the first tagged target item of the same type and
        /// swaps the two between the strips. Example: source item at 2 and target item at 5, both
        /// leftView. Afterwards the source item sits at 5 in the target strip and the target item
        /// at 2 in the source strip. Items with no Tag, an unknown Tag or no match stay put.
        /// </summary>
        public static void MoveToolStripItems(ToolStrip toolStripSource, ToolStrip toolStripTarget)
        {
            // Get a list af all the ToolStripItems in the toolstrips
            List<ToolStripItem> tsiTargetList = new List<ToolStripItem>();
            // Both strips' items are copied into lists first because the loops below insert into
            // the live Items collections.
            List<ToolStripItem> tsiSourceList = new List<ToolStripItem>();
            foreach (ToolStripItem tsiTarget in toolStripTarget.Items)
            {
                tsiTargetList.Add(tsiTarget);
            }
            foreach (ToolStripItem tsiSource in toolStripSource.Items)
            {
                tsiSourceList.Add(tsiSource);
            }
            // Go through each button in the Source list
            foreach (ToolStripItem tsiSource in tsiSourceList)
            {
                // Find out what type it is (if it is a toolstrip button)
                ToolStripButtonTypes toolStripButtonSource;
                // A null Tag or one that is not a ToolStripButtonTypes name skips the item
                // entirely.
                if (tsiSource.Tag != null && Enum.TryParse(tsiSource.Tag.ToString(), out toolStripButtonSource))
                {
                    // Source list index (might be removed later)
                    int sourceIndex = toolStripSource.Items.IndexOf(tsiSource);
                    // Go though the Target list to find out if a corresponding button exists
                    foreach (ToolStripItem tsiTarget in tsiTargetList)
                    {
                        ToolStripButtonTypes toolStripButtonTarget;
                        if (tsiTarget.Tag != null && Enum.TryParse(tsiTarget.Tag.ToString(), out toolStripButtonTarget))
                        {
                            // A target item already moved to the source strip by an earlier swap
                            // is no longer in the target's Items, so IndexOf gives -1 and the
                            // check below skips it.
                            int targetIndex = toolStripTarget.Items.IndexOf(tsiTarget);
                            if (targetIndex >= 0 && toolStripButtonSource == toolStripButtonTarget)
                            {
                                // Inserting an item owned by another ToolStrip takes it out of
                                // that strip first, so these two inserts trade places. sourceIndex
                                // was read before either insert, so the target item fills the slot
                                // the source item left.
                                toolStripTarget.Items.Insert(targetIndex, tsiSource);
                                toolStripSource.Items.Insert(sourceIndex, tsiTarget);
                                // Only Alignment is exchanged, so each moved button takes the left
                                // or right placement of the one it replaced.
                                SwapProperties(tsiSource, tsiTarget);
                                // Unset and set the image key. Will show the image in the correct size. It's a WinForms bug.
                                tsiSource.ImageKey = tsiSource.ImageKey;
                                tsiTarget.ImageKey = tsiTarget.ImageKey;
                                // Each source item is swapped with at most one target item.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exchanges the Alignment of the two items through a temporary; no other property is
        /// touched.
        /// </summary>
        private static void SwapProperties(ToolStripItem firstButton, ToolStripItem secondButton)
        {
            ToolStripItemAlignment saveAlignment = secondButton.Alignment;
            secondButton.Alignment = firstButton.Alignment;
            firstButton.Alignment = saveAlignment;
        }

        /// <summary>
        /// Built on the first get and returned as the same instance afterwards. ImageSize and
        /// ColorDepth are set before any image is added, and each image is stored at this 24x24
        /// size.
        /// </summary>
        public static ImageList ImgToolbar
        {
            get
            {
                if (imgToolbar == null)
                {
                    imgToolbar = new ImageList();
                    imgToolbar.ImageSize = new Size(24, 24);
                    imgToolbar.ColorDepth = ColorDepth.Depth32Bit;
                    // Bitmap(Type, string) looks the name up as an embedded resource scoped to
                    // RemBase's namespace and throws if no such resource exists, which would fail
                    // the first read of this property.
                    LoadImage(imgToolbar, "res.common_left_24x24.png", ToolBarImageIndex.ViewLeft);
                    LoadImage(imgToolbar, "res.common_right_24x24.png", ToolBarImageIndex.ViewRight);
                    LoadImage(imgToolbar, "res.common_both_24x24.png", ToolBarImageIndex.ViewBoth);
                    LoadImage(imgToolbar, "res.common_spl_24x24.png", ToolBarImageIndex.ScaleSpl);
                    LoadImage(imgToolbar, "res.common_gain_24x24.png", ToolBarImageIndex.ScaleGain);
                    LoadImage(imgToolbar, "res.rem_occlusion_24x24.png", ToolBarImageIndex.Occlusion);
                    LoadImage(imgToolbar, "res.rem_monitoring_24x24.png", ToolBarImageIndex.Monitoring);
                    LoadImage(imgToolbar, "res.smap_legend_24x24.png", ToolBarImageIndex.Legend);
                    LoadImage(imgToolbar, "res.smap_calibrate_24x24.png", ToolBarImageIndex.Calibration);
                    LoadImage(imgToolbar, "res.smap_ontop_24x24.png", ToolBarImageIndex.OnTopView);
                    LoadImage(imgToolbar, "res.common_reig_24x24.png", ToolBarImageIndex.ScaleREIG);
                    LoadImage(imgToolbar, "res.averaging_percent_24x24.png", ToolBarImageIndex.AveragingPercent);
                    LoadImage(imgToolbar, "res.averaging_average_24x24.png", ToolBarImageIndex.AveragingAverage);
                    LoadImage(imgToolbar, "res.common_paa_24x24.png", ToolBarImageIndex.ScalePAA);
                    LoadImage(imgToolbar, "res.common_hl_24x24.png", ToolBarImageIndex.ScaleHl);
                    LoadImage(imgToolbar, "res.common_response_24x24.png", ToolBarImageIndex.ScaleResponse);
                    LoadImage(imgToolbar, "res.difference_24x24.png", ToolBarImageIndex.Delta);                    
                    LoadImage(imgToolbar, "res.ontarget_24x24.png", ToolBarImageIndex.OnTarget);                    
                    LoadImage(imgToolbar, "res.fitting_details.png", ToolBarImageIndex.FittingDetails);
                    LoadImage(imgToolbar, "res.realear_24x24.png", ToolBarImageIndex.RealEar);
                    // The Coupler image comes from RecdImage.GetRecdImage rather than a resource
                    // name, so it goes through the Image overload of LoadImage.
                    LoadImage(imgToolbar, BriteMex.Plugin.Rem.Utility.RecdImage.GetRecdImage(), ToolBarImageIndex.Coupler);
                    LoadImage(imgToolbar, "res.freefit_24x24.png", ToolBarImageIndex.DeviceSelection);
                    LoadImage(imgToolbar, "res.search_recd_24x24.png", ToolBarImageIndex.GetOldRecd);
                    LoadImage(imgToolbar, "res.open_rem_24x24.png", ToolBarImageIndex.OpenRem);
                    LoadImage(imgToolbar, "res.closed_rem_24x24.png", ToolBarImageIndex.ClosedRem);
                    LoadImage(imgToolbar, "res.live_video_otoscopy_24x24.png", ToolBarImageIndex.LiveVideoOtoscopy);
					LoadImage(imgToolbar, "res.parking_sensor_24x24.png", ToolBarImageIndex.ParkingSensor);
				}
                return imgToolbar;
            }
        }

        public static ImageList ImgToolbarOnTop
        {
            get
            {
                if (imgToolbarOnTop == null)
                {
                    imgToolbarOnTop = new ImageList();
                    // Several entries below load 24x24 resources, and the list stores them at its
                    // 16x16 ImageSize.
                    imgToolbarOnTop.ImageSize = new Size(16, 16);
                    imgToolbarOnTop.ColorDepth = ColorDepth.Depth32Bit;
                    LoadImage(imgToolbarOnTop, "res.common_left_16x16.png", ToolBarImageIndex.ViewLeft);
                    LoadImage(imgToolbarOnTop, "res.common_right_16x16.png", ToolBarImageIndex.ViewRight);
                    LoadImage(imgToolbarOnTop, "res.common_both_16x16.png", ToolBarImageIndex.ViewBoth);
                    LoadImage(imgToolbarOnTop, "res.common_spl_16x16.png", ToolBarImageIndex.ScaleSpl);
                    LoadImage(imgToolbarOnTop, "res.common_gain_24x24.png", ToolBarImageIndex.ScaleGain);
                    LoadImage(imgToolbarOnTop, "res.ontop_restoreNormalView_16x16.png", ToolBarImageIndex.OnTopView);
                    LoadImage(imgToolbarOnTop, "res.common_reig_24x24.png", ToolBarImageIndex.ScaleREIG);
                    LoadImage(imgToolbarOnTop, "res.common_paa_24x24.png", ToolBarImageIndex.ScalePAA);
                    LoadImage(imgToolbarOnTop, "res.common_hl_16x16.png", ToolBarImageIndex.ScaleHl);
                    LoadImage(imgToolbarOnTop, "res.common_response_24x24.png", ToolBarImageIndex.ScaleResponse);
                    // Compared with the 24x24 list, this list adds the control-panel, measure and
                    // save keys and lacks Occlusion, Monitoring, Legend, Calibration, the two
                    // averaging keys and FittingDetails.
                    LoadImage(imgToolbarOnTop, "res.platform_controlpanel_24x24.png", ToolBarImageIndex.OTMControlPanelButton);
                    LoadImage(imgToolbarOnTop, "res.platform_left_16x16.png", ToolBarImageIndex.MeasureLeft);
                    LoadImage(imgToolbarOnTop, "res.platform_right_16x16.png", ToolBarImageIndex.MeasureRight);
                    LoadImage(imgToolbarOnTop, "res.platform_both_16x16.png", ToolBarImageIndex.MeasureBoth);
                    LoadImage(imgToolbarOnTop, "res.difference_24x24.png", ToolBarImageIndex.Delta);
                    LoadImage(imgToolbarOnTop, "res.ontarget_24x24.png", ToolBarImageIndex.OnTarget);
                    LoadImage(imgToolbarOnTop, "res.platform_save_24x24.png", ToolBarImageIndex.SaveData);
                    LoadImage(imgToolbarOnTop, "res.open_rem_24x24.png", ToolBarImageIndex.OpenRem);
                    LoadImage(imgToolbarOnTop, "res.closed_rem_24x24.png", ToolBarImageIndex.ClosedRem);
                    LoadImage(imgToolbarOnTop, "res.realear_24x24.png", ToolBarImageIndex.RealEar);
                    LoadImage(imgToolbarOnTop, BriteMex.Plugin.Rem.Utility.RecdImage.GetRecdImage(), ToolBarImageIndex.Coupler);
                    LoadImage(imgToolbarOnTop, "res.freefit_24x24.png", ToolBarImageIndex.DeviceSelection);
                    LoadImage(imgToolbarOnTop, "res.search_recd_24x24.png", ToolBarImageIndex.GetOldRecd);
                    // OnTarget is added a second time under the same key; a key lookup finds the
                    // earlier entry.
                    LoadImage(imgToolbarOnTop, "res.ontarget_24x24.png", ToolBarImageIndex.OnTarget);
                    LoadImage(imgToolbarOnTop, "res.live_video_otoscopy_24x24.png", ToolBarImageIndex.LiveVideoOtoscopy);
					LoadImage(imgToolbarOnTop, "res.parking_sensor_24x24.png", ToolBarImageIndex.ParkingSensor);
                }
                return imgToolbarOnTop;
            }
        }

        /// <summary>
        /// Returns the position of the new image, Count minus one, since Add appends to the end of
        /// the collection.
        /// </summary>
        private static int LoadImage(ImageList imageList, string resourceName, string key)
        {
            Bitmap myBitmap = new Bitmap(typeof(RemBase), resourceName);
            imageList.Images.Add(key, myBitmap);
            return imageList.Images.Count - 1;
        }

        private static int LoadImage(ImageList imageList, Image image, string key)
        {
            // Bitmap(Image) makes a new bitmap from the passed image, and that bitmap is what the
            // list holds.
            Bitmap myBitmap = new Bitmap(image);
            imageList.Images.Add(key, myBitmap);
            return imageList.Images.Count - 1;
        }

    }
}
