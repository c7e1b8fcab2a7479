/*
 * Shows a stopwatch as mm:ss on timerButton. Clicking that button starts or stops the count, and
 * resetButton stops it and sets it back to zero. The Stopwatch keeps the time, while the Forms
 * Timer only refreshes the text while the stopwatch runs. The clock stops itself at 59:59.
 */
using System.Diagnostics;
using System.Windows.Forms;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class SmallTimerBox : UserViewBox
    {
        public SmallTimerBox()
        {
            InitializeComponent();

            // No Interval is set, so the Forms Timer ticks at its default of 100 ms.
            timer.Tick += new System.EventHandler(timer_Tick);

            type_ = BoxType.GENERAL_PURPOSE;
            priority_ = 6;
        }

        /// <summary>
        /// Starts the timer.
        /// </summary>
        public void StartTimer()
        {
            timer.Start();
            stopWatch.Start();
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        public void StopTimer()
        {
            timer.Stop();
            stopWatch.Stop();
            timerButton.Text = TimeElapsed();
        }

        /// <summary>
        /// Resets the timer.
        /// </summary>
        public void ResetTimer()
        {
            timer.Stop();
            // Reset also stops the stopwatch, so the text reads 00:00 afterwards.
            stopWatch.Reset();
            timerButton.Text = TimeElapsed();
        }

        #region private implentation

        private readonly Stopwatch stopWatch = new Stopwatch();
        // borrowed form System.Windows.Forms
        private readonly Timer timer = new Timer();


        private string TimeElapsed()
        {
            // Only the Minutes and Seconds parts are shown, so 1:02:05 would read 02:05. The stop
            // at 59:59 keeps the display within one hour.
            return string.Format("{0:00}:{1:00}", stopWatch.Elapsed.Minutes, stopWatch.Elapsed.Seconds);
            
        }

        // updates the displayed time and stops the clock at 59:59
        private void timer_Tick(object sender, System.EventArgs e)
        {
            // Ticks that arrive after the stopwatch has stopped do nothing.
            if (!stopWatch.IsRunning)
                return;

            timerButton.Text = TimeElapsed();

            if (stopWatch.Elapsed.Minutes == 59)
            {
                if (stopWatch.Elapsed.Seconds == 59)
                {
                    StopTimer();
                    return;
                }
                
            }
        }
        #endregion private implementation


        private void resetButton_Click(object sender, System.EventArgs e)
        {
            ResetTimer();
        }

        private void timerButton_Click(object sender, System.EventArgs e)
        {
            // The click toggles by checking the stopwatch state, not the timer state.
            if (!stopWatch.IsRunning)
            {
                StartTimer();
            }
            else
            {
                StopTimer();
            }
        }
    }
}
