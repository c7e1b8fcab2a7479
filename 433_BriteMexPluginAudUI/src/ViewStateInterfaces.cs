using System.Drawing;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>How a table row writes a number (StandardDoubleDisplay, ThreeDecimalDisplay).</summary>
    internal interface IDisplayDoubleStrategy
    {
        string DoubleToString(double d);
    }

    /// <summary>
    /// A state of the speech score control (live, playing, waiting for a user score, not
    /// playing): what a line change or the end of the list does to the score.
    /// </summary>
    internal interface ISpeechScoreControlState
    {
        bool WaitingForUserScore { get; }

        void HandleLineOfTextChange(int oldLotIndex, int newLotIndex);

        void HandleLastLineOfTextEnded(int lastLotIndex);
    }

    /// <summary>The buttons and selectors of the speech player a player state shows and enables (bound by SpeechPlayer.xaml).</summary>
    internal interface ISpeechPlayerState
    {
        bool ShowPlayButton { get; }

        bool EnablePlayButton { get; }

        bool EnablePauseButton { get; }

        bool EnableStopButton { get; }

        bool EnableSoundFileSelector { get; }

        bool ShowSoundFileSelector { get; }
    }

    /// <summary>What the loudness-scaling responder window shows and whether its OK button works.</summary>
    public interface ILoudnessScalingResponderState
    {
        LoudnessScalingDisplay DisplayMode { get; }

        bool OkButtonEnabled { get; }
    }

    /// <summary>The prompt of the loudness-scaling responder window.</summary>
    public enum LoudnessScalingDisplay
    {
        NotReadyToScore,
        PressOkToStart,
        MeasureHtl,
        MeasureUcl,
        ReadyToScore
    }

    /// <summary>The state of the loudness-scaling player (LoudnessScalingPlayer.State).</summary>
    internal interface ILoudnessScalingPlayerState
    {
    }

    /// <summary>Measures the width of a caption (TextMeasurer).</summary>
    public interface ITextMeasurer
    {
        SizeF MeasureString(string text, Font font, StringFormat format);
    }

    /// <summary>The fixed or sweep frequency content of the Bekesy view.</summary>
    public interface IBekesyContentView
    {
        IConfiguration Configuration { get; set; }

        void UpdateView();
    }
}
