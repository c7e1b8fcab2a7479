using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using WPFMediaKit.DirectShow.Controls;
using MediaState = WPFMediaKit.DirectShow.MediaPlayers.MediaState;

namespace BriteMex.Plugin.Aud.UI.LipRead
{
    /// <summary>
    /// The video window of the lip-reading test (WpfLipReadView creates one and reuses it): it plays
    /// the sentence file at SourceFile, shows the trailer (the sentence's category, with
    /// VideoWithCategory) until the video has opened, and reports the end of each sentence and
    /// every change of its running state. The user cannot close it while AllowClose is false: it is
    /// hidden instead.
    /// </summary>
    public class LipReadPlayer : Window
    {
        public enum RunningState
        {
            Closed,
            Stopped,
            Playing,
            WaitingToStop
        }

        // Where the last player stood when the view was deactivated; the next player opens there.
        private static WindowPositionAndState _persistedPosition = WindowPositionAndState.Empty;

        private readonly MediaUriElement _mediaElement;
        private readonly TextBlock _trailerText;
        private RunningState _runningState = RunningState.Stopped;

        public LipReadPlayer()
        {
            Title = "LIPread";
            Width = 480;
            Height = 400;

            _mediaElement = new MediaUriElement();
            _mediaElement.MediaOpened += MediaElement_MediaOpened;
            _mediaElement.MediaEnded += MediaElement_MediaEnded;

            _trailerText = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 24,
                TextWrapping = TextWrapping.Wrap,
                Visibility = System.Windows.Visibility.Collapsed
            };

            var grid = new Grid();
            grid.Children.Add(_mediaElement);
            grid.Children.Add(_trailerText);
            Content = grid;

            if (_persistedPosition.IsValid)
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = _persistedPosition.Left;
                Top = _persistedPosition.Top;
                Width = _persistedPosition.Width;
                Height = _persistedPosition.Height;
            }

            Closed += (sender, e) => MyRunningState = RunningState.Closed;
        }

        /// <summary>Raised when a sentence has been played to its end.</summary>
        public event RoutedEventHandler MediaEndedEvent;

        /// <summary>Raised with (old state, new state) on every change of MyRunningState.</summary>
        public event EventHandler<EventArgs<Tuple<RunningState, RunningState>>> RunningStateChangedEvent;

        public RunningState MyRunningState
        {
            get { return _runningState; }
            private set
            {
                if (_runningState == value)
                {
                    return;
                }

                var oldState = _runningState;
                _runningState = value;
                RunningStateChangedEvent?.Invoke(this, new EventArgs<Tuple<RunningState, RunningState>>(Tuple.Create(oldState, value)));
            }
        }

        /// <summary>The file of the next sentence; null when the list is finished.</summary>
        public Uri SourceFile { get; set; }

        /// <summary>The category of the current sentence (empty between sentences).</summary>
        public string Category { get; set; }

        public LipReadDisplayMode DisplayMode { get; set; }

        /// <summary>The sound device the sentence's sound is played through.</summary>
        public string AudioRenderer
        {
            get { return _mediaElement.AudioRenderer; }
            set { _mediaElement.AudioRenderer = value; }
        }

        public MediaState LoadedBehaivour
        {
            get { return _mediaElement.LoadedBehavior; }
            set { _mediaElement.LoadedBehavior = value; }
        }

        public MediaState UnLoadedBehaivour
        {
            get { return _mediaElement.UnloadedBehavior; }
            set { _mediaElement.UnloadedBehavior = value; }
        }

        /// <summary>True while the trailer is shown before the sentence's video has opened.</summary>
        public bool ShowTrailer { get; private set; }

        public bool AllowClose { get; set; }

        /// <summary>
        /// Plays SourceFile from its start; with no file nothing happens. The trailer is shown
        /// until the video has opened, except with VideoWithoutTrailer and NoVideo.
        /// </summary>
        public void Play()
        {
            if (SourceFile == null)
            {
                return;
            }

            if (DisplayMode == LipReadDisplayMode.VideoWithStandardMessage || DisplayMode == LipReadDisplayMode.VideoWithCategory)
            {
                _trailerText.Text = DisplayMode == LipReadDisplayMode.VideoWithCategory ? Category : string.Empty;
                _trailerText.Visibility = System.Windows.Visibility.Visible;
                ShowTrailer = true;
            }

            if (_mediaElement.Source != SourceFile)
            {
                _mediaElement.Source = SourceFile;
            }
            else
            {
                _mediaElement.Stop();
            }

            _mediaElement.Play();
            MyRunningState = RunningState.Playing;
        }

        /// <summary>
        /// Stops the sentence. Returns true when a sentence was playing: the stop then completes
        /// later (WaitingToStop, then Stopped through RunningStateChangedEvent); false when there
        /// was nothing to stop.
        /// </summary>
        public bool Stop()
        {
            if (MyRunningState != RunningState.Playing)
            {
                return false;
            }

            MyRunningState = RunningState.WaitingToStop;
            _mediaElement.Stop();
            HideTrailer();
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (MyRunningState == RunningState.WaitingToStop)
                {
                    MyRunningState = RunningState.Stopped;
                }
            }));
            return true;
        }

        /// <summary>Keeps the window's place for the next player of this session.</summary>
        public void PersistSettings()
        {
            _persistedPosition = new WindowPositionAndState(Left, Top, ActualWidth, ActualHeight, WindowState);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!AllowClose)
            {
                e.Cancel = true;
                Hide();
                return;
            }

            PersistSettings();
            _mediaElement.Close();
            base.OnClosing(e);
        }

        private void MediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            HideTrailer();
        }

        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            HideTrailer();
            MyRunningState = RunningState.Stopped;
            MediaEndedEvent?.Invoke(this, e);
        }

        private void HideTrailer()
        {
            ShowTrailer = false;
            _trailerText.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
