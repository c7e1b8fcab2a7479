/*
 * Routes live audio from a capture device straight to a render device through a DirectShow graph,
 * so speech can be heard while talking over. The constructor builds and connects the capture
 * filter and keeps the input mixer of its capture pin. SetTalkOver then either prepares the mixers
 * and runs the graph, or stops it and restores the mixers. The output level is the sum, in dB, of
 * the inherited current volume, a calibration offset, an output compensation and a microphone
 * mixer level. UpdateVolume recomputes it whenever any of these changes.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;

namespace BriteMex.Plugin.Vsm.Logic.SoundControl
{
  internal class TalkOverGraph : MultiChannelBaseGraph,
    ICaptureGraph, ITalkOverGraph, IVolumeControl, ICalibration
  {
    private MSVidCtlLib.IPin capturePin;
    private MSVidCtlLib.IBaseFilter captureFilter;
    private DirectShowTLB.IAMAudioInputMixer mixer;
    private DSDevice audioCapturer;
    /// <summary>
    /// These offsets are in dB and are added into the output level by UpdateVolume; they start at
    /// zero, so they leave the volume unchanged until set.
    /// </summary>
    private Volume calibrationOffset = new Volume(0.0, 0.0);
    private Volume outputCompensation = new Volume(0.0, 0.0);
    /// <summary>
    /// Records whether talk-over is running, so SetTalkOver acts only on a real change of state.
    /// </summary>
    private bool active = false;
    /// <summary>
    /// Microphone level in dB; 0 dB corresponds to a MixerLevel of 1.
    /// </summary>
    private Volume mixerLeveldB = new Volume(0.0, 0.0);

    internal TalkOverGraph(DSDevice captureId, DSDevice renderId,
             int bufferTime, MixerPreferences mixerPreferences)
      : base(null, renderId, mixerPreferences)
    {
      OdsTrace.Instance.WriteVerbose("Constructing TalkOverGraph");

      // The order matters: the input mixer and the capture filter both come from the capturer, and
      // the buffer properties are set on the filter before it is connected.
      audioCapturer = GetCapturer(captureId);
      inputMixer = GetInputMixer(audioCapturer);
      captureFilter = CreateAndAddFilter(graphBuilder, audioCapturer);
      wrapper.SetAudioProperties(captureFilter, bufferTime);
      ConnectFilters(captureFilter, 0, false);
      capturePin = GetInput(captureFilter, audioCapturer.CapturePinIndex);
      // The cast queries the capture pin for the audio input mixer interface and fails here if the
      // pin does not expose it, so SetTalkOver can rely on the field.
      mixer = (DirectShowTLB.IAMAudioInputMixer)capturePin;
      ((DirectShowTLB.IMediaFilter)graphBuilder).SetSyncSource(null);

      // Any change to either offset re-applies the output volume.
      this.calibrationOffset.CurrentVolumeChanged +=
        new EventHandler<EventArgs<Volume>>(currentCalibrationOffset_CurrentVolumeChanged);
      this.outputCompensation.CurrentVolumeChanged +=
        new EventHandler<EventArgs<Volume>>(outputCompensation_CurrentVolumeChanged);
 
      OdsTrace.Instance.WriteVerbose("TalkOverGraph Constructed successfully");
    }

    public override void PositionToStart()
    {
    }

    protected override List<DSDevice> GetRenderList()
    {
      return RemDSDev.EnumerateRenderDevices();
    }

    public void SetTalkOver(bool on)
    {
      // Repeated calls with the same value do nothing, so the mixers are prepared and restored
      // only once per on/off cycle.
      if (on != active) {
        if (on) {
        SetupInputMixerToCapture(inputMixer);
        SetupOutputMixerToPlay(outputMixer);

        try {
          // Mostra al massimo il segnale in ingresso. Valore desueto se il sistema opera con una scheda sound ES1371, che non supporta questa funzione
          this.mixer.put_MixLevel(1);
        } catch (NotImplementedException) {
          // A card without a mix level control leaves the level as it is, and talk-over still
          // starts.
          ;
        }

        mediaControl.Run();
        active = true;
        } else {
          // The graph is stopped before the mixers are restored.
          mediaControl.Stop();
          RestoreInputMixerStatus(inputMixer);
          RestoreOutputMixerStatus(outputMixer);
          active = false;
        }
      }
    }

    public bool GetTalkOver()
    {
      return this.active;
    }

    /// <summary>
    /// Linear microphone level from 0 to 1, stored as dB. Setting 0.5 stores 20·log10(0.5) ≈ -6.02
    /// dB on both channels, and the getter returns 10^(-6.02/20) ≈ 0.5, read from the left channel
    /// only. Setting 0 stores negative infinity, which reads back as 0.
    /// </summary>
    public double MixerLevel
    {
      get
      {
        return Math.Pow(10, mixerLeveldB.LeftVolume / 20);
      }
      set
      {
        // A value outside 0..1 throws and leaves the stored level unchanged.
        if (value >= 0 && value <= 1) {
          mixerLeveldB.LeftVolume =
            mixerLeveldB.RightVolume = 20 * Math.Log10(value);
          UpdateVolume();
        }
        else {
          throw new ArgumentOutOfRangeException(OdsResourceManager.Instance.GetString("strMicrophoneLevelOutOfRange"));
        }
      }
    }

    private void UpdateVolume()
    {
      int volume, balance;
      // The four dB values are summed first, then split into the integer volume and balance that
      // the audio interface takes.
      LowLevelBaseGraph.VolumeWithBalance(CurrentVolume +
        calibrationOffset + outputCompensation + mixerLeveldB,
        out volume, out balance);
      basicAudio.Volume = volume;
      basicAudio.Balance = balance;
    }

    #region ICalibration Members

    double ICalibration.InputAttenuation
    {
      get
      {
        throw new NotImplementedException();
      }
      set
      {
        throw new NotImplementedException();
      }
    }

    bool ICalibration.Calibrating
    {
      get
      {
        throw new NotImplementedException();
      }
      set
      {
        throw new NotImplementedException();
      }
    }

    Volume ICalibration.CalibrationOffset
    {
      get
      {
        return calibrationOffset;
      }
      set
      {
        // Initialize keeps the same instance, so the handler attached in the constructor stays
        // attached.
        calibrationOffset.Initialize(value);
      }
    }

    private Volume OutputCompensation
    {
      get
      {
        return outputCompensation;
      }
      set
      {
        outputCompensation.Initialize(value);
      }
    }

    #endregion

    /// <summary>
    /// Declared with new, so it hides the base Dispose and runs only when called through a
    /// TalkOverGraph reference. It releases the base graph first, then drops the COM references and
    /// disposes the capturer.
    /// </summary>
    public new void Dispose()
    {
      base.Dispose();
      capturePin = null;
      captureFilter = null;
      mixer = null;
      if (audioCapturer != null) {
        audioCapturer.Dispose();
        audioCapturer = null;
      }
    }

    protected override void currentVolume_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
    {
      UpdateVolume();
    }


    private void currentCalibrationOffset_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
    {
      UpdateVolume();
    }

    private void outputCompensation_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
    {
      UpdateVolume();
    }

    #region IDeviceLost members
    /// <summary>
    /// Exposes the inherited DeviceLost event through the talk-over interface.
    /// </summary>
    event EventHandler ITalkOverGraph.DeviceLost
    {
      add
      {
        base.DeviceLost += value;
      }
      remove
      {
        base.DeviceLost -= value;
      }
    }


    #endregion
  }
}
