/*
 * Processes each incoming live data set per channel: the left and right curves pass through their
 * own peak tracker and averaging filter, the updated set goes on to the relay, and DataReady then
 * tells listeners that new data exist. Setup gives both channels the same settings, and
 * ResetFftPeakCurves clears both peak trackers.
 */
using BriteMex.Plugin.Shared.Vsm.Data; 
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.Logic.DSPLibrary;
namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
    internal class FftHelper : ISetLiveFftData
    {
        /// <summary>
        /// May be null; then the curves are left unprocessed, but DataReady still fires.
        /// </summary>
        private ISetLiveFftData relayInterface;
        /// <summary>
        /// Peak and averaging state are kept per channel, so left and right curves never mix.
        /// </summary>
        FftPeak leftFftPeak = new FftPeak();
        FftPeak rightFftPeak = new FftPeak();

        Averaging leftFftAverage = new Averaging();
        Averaging rightFftAverage = new Averaging();
        public event DataReadyEventHandler DataReady;

        internal FftHelper(ISetLiveFftData relayInterface)
        {
            this.relayInterface = relayInterface;
        }

        internal void Setup(int peakHoldTimeMS, int peakFallTimeMS, int peakFallStepdB10,AveragingLevel averagingLevel)
        {
            leftFftPeak.Setup(peakHoldTimeMS, peakFallTimeMS, peakFallStepdB10);
            rightFftPeak.Setup(peakHoldTimeMS, peakFallTimeMS, peakFallStepdB10);

            leftFftAverage.AveragingLevel = averagingLevel;
            rightFftAverage.AveragingLevel = averagingLevel;
        }

        internal void ResetFftPeakCurves()
        {
            leftFftPeak.ResetPeaks();
            rightFftPeak.ResetPeaks();
        }
        public void UpdateLiveData(LiveDataSet liveData)
        {
            if (relayInterface != null)
            {
                Modules.FftCurve.Interface.IFftCurve peakFftCurve, fallingFftCurve;
                // The peak tracker gets the unfiltered curve, because the averaging filter only
                // replaces AverageCurveLeft two lines later; swapping the steps would feed it
                // smoothed data.
                leftFftPeak.NewAverageCurve(liveData.AverageCurveLeft, out peakFftCurve, out fallingFftCurve);
                liveData.PeakCurveLeft = peakFftCurve;
                liveData.FallingPeakLeft = fallingFftCurve;
                liveData.AverageCurveLeft = leftFftAverage.Filter(liveData.AverageCurveLeft);

                rightFftPeak.NewAverageCurve(liveData.AverageCurveRight, out peakFftCurve, out fallingFftCurve);
                liveData.PeakCurveRight = peakFftCurve;
                liveData.FallingPeakRight = fallingFftCurve;
                liveData.AverageCurveRight = rightFftAverage.Filter(liveData.AverageCurveRight);
                
                // The relay gets the same set object, now holding peak, falling-peak and averaged
                // curves for both channels.
                relayInterface.UpdateLiveData(liveData);
            }            

            if (DataReady != null)
            {
                DataReadySet set = DataReadySet.LevelData | DataReadySet.SpAData | DataReadySet.FftData | DataReadySet.SpAVolume;
                DataReady(this, new DataReadyEventArgs(set));
            }
        }
    }
}
