using System;
using System.Threading;
using BriteMex.Data.Audiogram.Aud200_8;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Contract for a Bekesy test handler; state changes are reported through TestStateChanged with
    /// a BekesyTestState.
    /// </summary>
    public interface IBekesyTestHandler
    {
        ControlPanelSupport ControlPanelSupport { get; }

        bool CanTest { get; }

        bool IsTestRunning { get; }

        /// <summary>
        /// To start a test send true for single frequency test or
        /// false for multi frequency test.
        /// </summary>
        /// <param name="singleFrequency"></param>
        void StartTest(bool singleFrequency);

        /// <summary>
        /// Restart the ongoing test
        /// </summary>
        void RestartTest();

        /// <summary>
        /// Abort the ongoing test 
        /// </summary>
        void AbortTest();

        bool WarnIfLoudFixedFrequency { get; set; }

        int[] Frequencies { set; get; }

        FrequencyUpdateMethod FrequencyUpdateMethod { get; set; }

        bool IncludeBothEars { get; set; }

        int ReversalsPerFixedFrequency { get; set; }

        /// <summary>
        /// Raised for errors from the test handler, carried as a ThreadExceptionEventArgs.
        /// </summary>
        event ThreadExceptionEventHandler ErrorReceived;

        FixedFrequencySteadyPulsed AudiogramSource { get; set; }

        event EventHandler<EventArgs<BekesyTestState>> TestStateChanged;
        event EventHandler<EventArgs> WarnIfLoudFixedFrequencyChanged;

    }
}
