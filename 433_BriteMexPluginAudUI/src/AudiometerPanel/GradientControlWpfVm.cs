using System.Windows.Media;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    /// <summary>
    /// View model of the coloured bar under the intensity display of one channel: it shows the
    /// ear the channel is routed to, blue for the left ear and red for the right, both colours for
    /// both ears, and nothing while the channel shows no intensity.
    /// </summary>
    public sealed class GradientControlWpfVm : ViewModelBase
    {
        public GradientControlWpfVm(Channel channel)
        {
            Channel = channel;
            IsVisible = true;
            TheBrush = Brushes.Transparent;
        }

        public Channel Channel { get; private set; }

        public bool IsVisible
        {
            get { return GetValue<bool>("IsVisible"); }
            set { SetValue<bool>("IsVisible", value); }
        }

        public Brush TheBrush
        {
            get { return GetValue<Brush>("TheBrush"); }
            private set { SetValue<Brush>("TheBrush", value); }
        }

        public void SetColor(EarStates routing, bool isIntensityVisible, Channel channel)
        {
            Channel = channel;
            if (!isIntensityVisible)
            {
                TheBrush = Brushes.Transparent;
                return;
            }
            bool left = (routing & EarStates.Left) == EarStates.Left;
            bool right = (routing & EarStates.Right) == EarStates.Right;
            bool both = (routing & EarStates.Bin) == EarStates.Bin || (left && right);
            if (both)
            {
                TheBrush = new LinearGradientBrush(Colors.Blue, Colors.Red, 0);
            }
            else if (left)
            {
                TheBrush = Brushes.Blue;
            }
            else if (right)
            {
                TheBrush = Brushes.Red;
            }
            else
            {
                TheBrush = Brushes.Transparent;
            }
        }
    }
}
