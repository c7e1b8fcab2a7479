using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
    /// <summary>
    /// Class for splitting audiogram curves into a curve holding all points and a curve
    /// holding only the visible points that have a response.
    /// </summary>
    public class AudiogramCurveSplitter
    {
        #region Construction 

        /// <summary>
        /// Only static members are used, so instances are never created.
        /// </summary>
        private AudiogramCurveSplitter()
        {

        }

        #endregion Construction

        #region Functions

        /// <summary>
        /// Function for splitting audiogram curves into a curve holding all points and a curve
        /// holding only the visible points that have a response.
        /// </summary>
        /// <param name="inputCurve">The input curve.</param>
        /// <returns>
        /// Two outputs are given. The Full curve, which holds every point of the input curve.
        /// The VisibleCurve where only visible points with a response are in the list.
        /// </returns>
        public static IDualAudiogramCurve Split(IToneAudiogramCurve inputCurve)
        {
            UnsortedToneAudiogramCurve SplittedCurve = new UnsortedToneAudiogramCurve();
            UnsortedToneAudiogramCurve VisibleCurve = new UnsortedToneAudiogramCurve();

            // Input order is kept in both outputs, and duplicate frequencies are copied as they
            // come.
            for (int Index = 0; Index < inputCurve.Count; Index++)
            {
                ITonePoint CurrentPoint = inputCurve[Index];
                // A point goes to the visible curve only if it is visible and has a response;
                // hidden or no-response points still go into the full curve.
                if (CurrentPoint.Visible && !CurrentPoint.NoResponse)
                {
                    VisibleCurve.AddPoint(CurrentPoint.Frequency, CurrentPoint.Level);
                }

                SplittedCurve.AddPoint(CurrentPoint.Frequency, CurrentPoint.Level);
            }

            // Both curves are always returned, so an input with no visible responses gives an
            // empty visible curve, not null.
            return new DualCurve(SplittedCurve, VisibleCurve);
        }

        #endregion Functions
    }

    internal class DualCurve : IDualAudiogramCurve
    {
        IToneAudiogramCurve fullCurve;
        IToneAudiogramCurve visibleCurve;

        internal DualCurve(IToneAudiogramCurve fullCurve, IToneAudiogramCurve visibleCurve)
        {
            this.fullCurve = fullCurve;
            this.visibleCurve = visibleCurve;
        }

        public IToneAudiogramCurve FullCurve { get { return fullCurve; } }

        public IToneAudiogramCurve VisibleCurve { get { return visibleCurve; } }
    }
}
