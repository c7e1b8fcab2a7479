#region Using

#endregion

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// Live speech state. It always waits for a user score, and it finalizes the line that has just
  /// become the top line.
  /// </summary>
  internal class SpeechScoreControlLiveState : ISpeechScoreControlState
  {
    #region Private Fields

    private readonly SpeechScoreControlViewModel viewModel;

    #endregion

    internal SpeechScoreControlLiveState(SpeechScoreControlViewModel viewModel)
    {
      this.viewModel = viewModel;
    }

    #region ISpeechScoreControlState Members

    public bool WaitingForUserScore
    {
      get
      {
        return true;
      }
    }

    public void HandleLineOfTextChange(int oldLotIndex, int newLotIndex)
    {
      viewModel.SetTopLine(newLotIndex);

      // Top line state should naturally be unheard by default, but if it isn't
      // it means that a scoring sequence wasn't complete,
      // so we should remain in the liveMode of operation.
      // Otherwise, finalize score.
      if (viewModel.PossiblyMakeTopLineDefined())
      {
        viewModel.OnScoreChanged();
      }
    }

    public void HandleLastLineOfTextEnded(int lastLotIndex)
    {
      viewModel.SetTopLine(lastLotIndex);

      // Top line defaults to unheard, but if it isn't it means that a scoring
      // sequence wasn't complete, so we should exit live mode of operation.
      // Otherwise, finalize score.
      if (viewModel.PossiblyMakeTopLineDefined())
      {
        viewModel.OnScoreChanged();
      }
    }

    #endregion
  }

  /// <summary>
  /// Playback state. When the line changes, the play marker moves and the line that just finished
  /// is scored, not the new one.
  /// </summary>
  internal class SpeechScoreControlPlayingState : ISpeechScoreControlState
  {
    #region Private Fields

    private readonly SpeechScoreControlViewModel viewModel;

    #endregion

    internal SpeechScoreControlPlayingState(SpeechScoreControlViewModel viewModel)
    {
      this.viewModel = viewModel;
    }

    #region ISpeechScoreControlState Members

    public bool WaitingForUserScore
    {
      get
      {
        return false;
      }
    }

    public void HandleLineOfTextChange(int oldLotIndex, int newLotIndex)
    {
      // The marker is swapped before the top line is set, so the line that ended stops showing as
      // playing.
      viewModel.MyLineOfTextList.SwapPlayStates(oldLotIndex, newLotIndex);

      viewModel.SetTopLine(oldLotIndex);

      bool finalize = false;
      // With WordListMode None, no line is finalized automatically during playback.
      if (viewModel.Config.SpeechMeasurementSettings.WordListMode !=
          WordListMode.None)
      {
        finalize = viewModel.PossiblyMakeTopLineDefined();
      }

      if (finalize)
      {
        viewModel.OnScoreChanged();
      }
    }

    public void HandleLastLineOfTextEnded(int lastLotIndex)
    {
      ///<remarks>
      /// Do nothing. We should not update the top line score when the speech
      /// test is playing.
      /// The top line score should only be updated if it is playing with a
      /// word list mode that is not None, and in that case the top line is
      /// updated in HandleLineOfTextChange above.
      /// </remarks>
    }

    #endregion
  }

  /// <summary>
  /// Holds until the user scores. Line changes and the end of the list are ignored, so nothing is
  /// finalized on its own.
  /// </summary>
  internal class SpeechScoreControlWaitingForUserScoreState : ISpeechScoreControlState
  {
    #region ISpeechScoreControlState Members

    public bool WaitingForUserScore
    {
      get
      {
        return true;
      }
    }

    /// <remarks>
    /// Do nothing
    /// </remarks>
    public void HandleLineOfTextChange(int oldLotIndex, int newLotIndex)
    {
    }

    /// <remarks>
    /// Do nothing
    /// </remarks>
    public void HandleLastLineOfTextEnded(int lastLotIndex)
    {
    }

    #endregion
  }

  /// <summary>
  /// Not-playing state. A line change only moves the play marker; the last line is finalized when
  /// it ends, unless WordListMode is None.
  /// </summary>
  internal class SpeechScoreControlNotPlayingState : ISpeechScoreControlState
  {
    #region Private Fields

    private readonly SpeechScoreControlViewModel viewModel;

    #endregion

    internal SpeechScoreControlNotPlayingState(SpeechScoreControlViewModel viewModel)
    {
      this.viewModel = viewModel;
    }

    #region ISpeechScoreControlState Members

    public bool WaitingForUserScore
    {
      get
      {
        return false;
      }
    }

    public void HandleLineOfTextChange(int oldLotIndex, int newLotIndex)
    {
      viewModel.MyLineOfTextList.SwapPlayStates(oldLotIndex, newLotIndex);
    }

    public void HandleLastLineOfTextEnded(int lastLotIndex)
    {
      viewModel.SetTopLine(lastLotIndex);
      bool finalize = false;
      if (viewModel.Config.SpeechMeasurementSettings.WordListMode !=
          WordListMode.None)
      {
        finalize = viewModel.PossiblyMakeTopLineDefined();
      }

      if (finalize)
      {
        viewModel.OnScoreChanged();
      }
    }

    #endregion
  }
}
