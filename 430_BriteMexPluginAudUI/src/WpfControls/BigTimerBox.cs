using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI.WpfControls
{
    /// <summary>
    /// The large run timer: elapsed minutes and seconds over a play and a stop button. When the box
    /// is not self-controlled its buttons only report their clicks and the owner starts, stops and
    /// resets the clock (DLITimer follows the measurement state so).
    /// </summary>
    public class BigTimerBox : UserViewBox
    {
        private readonly Stopwatch stopWatch = new Stopwatch();
        private readonly Timer timer = new Timer();
        private readonly Label timeLabel = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = new System.Drawing.Font("Arial", 20F), Text = "00:00" };

        public BigTimerBox(bool selfControlled)
        {
            PlayButton = new UserViewBoxButton { Text = ">", Dock = DockStyle.Left, Width = 40 };
            StopButton = new UserViewBoxButton { Text = "[]", Dock = DockStyle.Right, Width = 40 };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(PlayButton);
            buttons.Controls.Add(StopButton);
            Controls.Add(timeLabel);
            Controls.Add(buttons);
            timer.Tick += (s, e) => timeLabel.Text = TimeElapsed();
            if (selfControlled)
            {
                PlayButton.Click += (s, e) => StartTimer();
                StopButton.Click += (s, e) => StopTimer();
            }
        }

        public UserViewBoxButton PlayButton { get; private set; }

        public UserViewBoxButton StopButton { get; private set; }

        public void StartTimer()
        {
            timer.Start();
            stopWatch.Start();
        }

        public void StopTimer()
        {
            timer.Stop();
            stopWatch.Stop();
            timeLabel.Text = TimeElapsed();
        }

        public void ResetTimer()
        {
            timer.Stop();
            stopWatch.Reset();
            timeLabel.Text = TimeElapsed();
        }

        private string TimeElapsed()
        {
            return string.Format("{0:00}:{1:00}", (int)stopWatch.Elapsed.TotalMinutes, stopWatch.Elapsed.Seconds);
        }
    }
}
