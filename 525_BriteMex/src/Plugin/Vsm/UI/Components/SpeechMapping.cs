/*
 * Supplies the speech-mapping component with window appearances from a SpeechViewSettings object,
 * choosing the binaural or monaural variant by view mode. The constructor passes its other
 * arguments to the base class, stores the settings and may show a DPI warning dialog. Both
 * overrides read the stored settings, so they rely on the constructor having assigned it.
 */
using System;
using System.Windows.Forms;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.GuiTools;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.UI.ConfigurationRouter;
using BriteMex.Utility;
using ConnectionState = BriteMex.Plugin.Shared.Vsm.Types.ConnectionState;
using ViewMode = BriteMex.Plugin.Shared.Vsm.Types.ViewMode;
using WindowAppearance = BriteMex.Plugin.Shared.Vsm.Types.WindowAppearance;
using BriteMex.Diagnostic;

namespace BriteMex.Plugin.Vsm.UI.Components
{
    public class SpeechMapping : Shared.Vsm.UI.Components.SpeechMapping
    {
        private SpeechViewSettings speechMappingView;

        /// <summary>
        /// Fixed GUID text passed to the DPI warning dialog as the key for its don't-show-again
        /// choice.
        /// </summary>
        private readonly String _dontShowAgainKeySpeechMappingVsm = new Guid("{6B3CEF37-6D8B-41C9-BC18-E4DA8E882825}").ToString();

        public SpeechMapping(ConnectionState connectionState, SpeechViewSettings speechMappingView, bool isLicensed, bool isStandalone, IDeviceDisplayInfo deviceDisplayInfo) :
            base(connectionState, isLicensed, isStandalone, deviceDisplayInfo)
        {
            this.speechMappingView = speechMappingView;
            new DpiWarningDialog(_dontShowAgainKeySpeechMappingVsm).PossiblyShowDialog(ParentForm);
        }

        protected override WindowAppearance MainWindowAppearance(ViewMode viewmode)
        {
            // Only binaural picks the binaural appearance; every other view mode falls through to
            // the monaural one.
            if (viewmode == ViewMode.binaural)
            {
                return speechMappingView.MainWindowAppearanceBinaural;
            }
            else
            {
                return speechMappingView.MainWindowAppearanceMonaural;
            }
        }

        protected override WindowAppearance FftLegendBoxAppearance(ViewMode viewmode)
        {
            // Same choice as the main window, applied to the FFT legend box.
            if (viewmode == ViewMode.binaural)
            {
                return speechMappingView.FftLegendBoxAppearanceBinaural;
            }
            else
            {
                return speechMappingView.FftLegendBoxAppearanceMonaural;
            }
        }
    }
}
