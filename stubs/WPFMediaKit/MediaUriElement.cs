// Stands in for WPFMediaKit.DirectShow.Controls.MediaUriElement of the WPF MediaKit library (a DirectShow renderer); plays through WPF's own MediaElement, which has no choice of audio renderer.
using System;
using System.Windows;
using System.Windows.Controls;
using MediaState = WPFMediaKit.DirectShow.MediaPlayers.MediaState;

namespace WPFMediaKit.DirectShow.Controls
{
    /// <summary>
    /// Plays the media file at Source. LoadedBehavior/UnloadedBehavior say what happens when the
    /// element is loaded/unloaded (Manual: nothing until Play is called). AudioRenderer names the
    /// sound device to play the sound through; WPF's MediaElement always uses the default one, so
    /// here it is only kept.
    /// </summary>
    public class MediaUriElement : ContentControl
    {
        private readonly MediaElement _element;

        public MediaUriElement()
        {
            _element = new MediaElement
            {
                LoadedBehavior = System.Windows.Controls.MediaState.Manual,
                UnloadedBehavior = System.Windows.Controls.MediaState.Manual
            };
            _element.MediaOpened += (sender, e) => MediaOpened?.Invoke(this, e);
            _element.MediaEnded += (sender, e) => MediaEnded?.Invoke(this, e);
            _element.MediaFailed += (sender, e) => MediaFailed?.Invoke(this, e);
            Content = _element;

            Loaded += (sender, e) => Apply(LoadedBehavior);
            Unloaded += (sender, e) => Apply(UnloadedBehavior);
        }

        public event RoutedEventHandler MediaOpened;

        public event RoutedEventHandler MediaEnded;

        public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;

        public Uri Source
        {
            get { return _element.Source; }
            set { _element.Source = value; }
        }

        public MediaState LoadedBehavior { get; set; } = MediaState.Play;

        public MediaState UnloadedBehavior { get; set; } = MediaState.Close;

        public string AudioRenderer { get; set; }

        public void Play()
        {
            _element.Play();
        }

        public void Pause()
        {
            _element.Pause();
        }

        public void Stop()
        {
            _element.Stop();
        }

        public void Close()
        {
            _element.Close();
        }

        private void Apply(MediaState state)
        {
            switch (state)
            {
                case MediaState.Play:
                    Play();
                    break;
                case MediaState.Pause:
                    Pause();
                    break;
                case MediaState.Stop:
                    Stop();
                    break;
                case MediaState.Close:
                    Close();
                    break;
            }
        }
    }
}
