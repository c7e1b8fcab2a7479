/*
 * Builds a playback graph for a sound file the user chose, by adding a source filter for the path
 * and connecting it through the base graph. If construction fails, the partly built graph is
 * disposed and the error is mapped. Sound-format, hardware and missing-component errors pass
 * through unchanged. A license-required COM error becomes a LicenseException, and any other error
 * becomes a localized FileNotFoundException. The event and timer threads start only after a
 * successful build.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using MSVidCtlLib; // IBaseFilter
using BriteMex;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Vsm.Logic.SoundControl
{
    /// <summary>
    /// Defines a graph for user selected .wav file playback.
    /// </summary>
    sealed class FilePlayerGraph : MultiFilterBaseGraph, ISimulatorGraph
    {
        #region Constructors

        public FilePlayerGraph(ciADWrapper simulatorControl, string file,
                               DSDevice audioRenderer, MixerPreferences mixerPreferences) :
            base(simulatorControl, null, audioRenderer, mixerPreferences)
        {
            OdsTrace.Instance.WriteVerbose("Constructing FilePlayerGraph");

            try // to throw SoundFormatException when all attempts to render filter graph failed
            {
                IBaseFilter fileFilter;
                AddSourceFilter(file, file, out fileFilter);
                ConnectFilters(fileFilter);
                // The local reference is released once the filter is connected, because the graph
                // holds its own reference to any filter added to it.
                LowLevelBaseGraph.SafeRelease(fileFilter);
            }
            catch (Exception e)
            {
                // Dispose runs before rethrowing, so resources acquired by the base constructor
                // are freed even though this constructor never completes.
                Dispose();

                if (e is SoundFormatException)
                    throw e;
                if (e is NoHardwareException)
                    throw e;
                if (e is MissingComponentException)
                    throw e;
                COMException cs = e as COMException;
                if (cs != null)
                {
                    HResultCode hr = (HResultCode) cs.ErrorCode;
                    if (hr == HResultCode.E_LICENSE_REQUIRED)
                        throw new LicenseException();
                }

                throw new FileNotFoundException(OdsResourceManager.Instance.
                    GetString("strSelectedSoundFileNotFound"), file, e);
            }

            StartEventThread();
            StartOneSecondTimerEvents();
            OdsTrace.Instance.WriteVerbose("FilePlayerGraph Constructed successfully");
        }

        #endregion

        IMultiChannelMatrixMixer ISimulatorGraph.GetMultiChannelMatrixMixer()
        {
            return GetMultiChannelMatrixMixer();
        }
    }
}
