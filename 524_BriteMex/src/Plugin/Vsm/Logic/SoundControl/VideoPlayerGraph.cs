/*
 * Plays an AVI file through a DirectShow graph. The file source feeds an AVI splitter: its first
 * output goes to a VMR-9 video renderer, and its second output is connected through the
 * single-filter ConnectFilters overload. Once the graph is built, the constructor starts the event
 * thread and the one-second timer. The explicit interface members only forward to the inherited
 * state, mute, wave format, mixer and events.
 */
using System;
using System.IO;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;
using DirectShowTLB;
using static BriteMex.SoundUtility.MixerControl;

namespace BriteMex.Plugin.Vsm.Logic.SoundControl
{
  internal sealed class VideoPlayerGraph : MultiFilterBaseGraph, ISimulatorGraph {
    public VideoPlayerGraph(ciADWrapper simulatorControl,
      string file, DSDevice audioRenderer, MixerPreferences mixerPreferences)
      : base(simulatorControl, null, audioRenderer, mixerPreferences) {
      OdsTrace.Instance.WriteVerbose("Constructing VideoPlayerGraph");
      MSVidCtlLib.IBaseFilter filesrc, splitter, rend;
      // The file path also serves as the filter's name. Any failure to add the filter is reported
      // as a FileNotFoundException carrying the path and the original exception.
      try {
        graphBuilder.AddSourceFilter(file, file, out filesrc);
      } catch (Exception e) {
        throw new FileNotFoundException(OdsResourceManager.Instance.GetString("strSelectedSoundFileNotFound"), file, e);
      }

      splitter = LowLevelBaseGraph.CreateAndAddFilter(graphBuilder, Clsid.AviSplitter, "AVI Splitter");
      // The splitter's input is connected before its outputs are wired, because an AVI splitter
      // exposes its output pins only once it knows the incoming stream.
      ConnectFilters(filesrc, 0, splitter, 0, false);
      ConnectFilters(splitter, 1, false);
      rend = LowLevelBaseGraph.CreateAndAddFilter(graphBuilder, Clsid.VideoMixingRenderer9, "VideoRenderer");
      ConnectFilters(splitter, 0, rend, 0, false);

      // Started last, after every filter is connected.
      StartEventThread();
      StartOneSecondTimerEvents();

      OdsTrace.Instance.WriteVerbose("VideoPlayerGraph Constructed successfully");
    }

    /// <summary>
    /// Forwards to the inherited mixer getter.
    /// </summary>
    IMultiChannelMatrixMixer ISimulatorGraph.GetMultiChannelMatrixMixer() {
      return base.GetMultiChannelMatrixMixer();
    }

    event EventHandler<EventArgs<string>> IGraphControl.Warning {
      add {
        base.Warning += value;
      }
      remove {
        base.Warning -= value;
      }
    }

    #region IBaseGraph Members
    PlayState IBaseGraph.State {
      get {
        return base.State;
      }
    }

    bool IBaseGraph.Mute {
      get {
        return base.Mute;
      }
      set {
        base.Mute = value;
      }
    }

    IWaveFormat IBaseGraph.WaveFormat {
      get {
        return base.WaveFormat;
      }
    }

    event EventHandler IBaseGraph.PlayingStarted {
      add {
        base.PlayingStarted += value;
      }
      remove {
        base.PlayingStarted -= value;
      }
    }

    event EventHandler IBaseGraph.PlayingStopped {
      add {
        base.PlayingStopped += value;
      }
      remove {
        base.PlayingStopped -= value;
      }
    }

    event EventHandler IBaseGraph.DeviceLost {
      add {
        base.DeviceLost += value;
      }
      remove {
        base.DeviceLost -= value;
      }
    }

    event EventHandler IBaseGraph.OneSecondEvent {
      add {
        base.OneSecondEvent += value;
      }
      remove {
        base.OneSecondEvent -= value;
      }
    }
    #endregion
  }
}
