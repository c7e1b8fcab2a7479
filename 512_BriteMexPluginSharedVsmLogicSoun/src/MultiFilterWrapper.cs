/*
 * Loads two native audio libraries from an installation folder, initializes them, and exposes
 * their controls as methods and properties. Each call's returned error code is checked; a failure
 * is logged through OdsTrace and thrown as ciADFilterException. The multi filter library handles
 * buffering, input attenuation, FFT spectrum and VU readout. The other library takes audiograms,
 * per-band instrument settings and the simulation switches, and output boost and full scale go to
 * both. Audiograms and settings are built as sequential-layout classes holding fixed byte buffers,
 * so they marshal as flat blocks of doubles and channel records. Callers construct, configure,
 * call Run and Stop, and Dispose last.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
  /// <summary>
  /// Wraps the unmanaged multi filter and hearing simulation libraries
  /// </summary>
  public class MultiFilterWrapper : IDisposable
  {
    /// <summary>
    /// Cached copies of the last values passed to the native setters, returned by the matching
    /// property getters without asking the libraries.
    /// </summary>
    private bool hearImpSimOn = false;
    private double inputAttenuationLeft = 0;
    private double inputAttenuationRight = 0;
    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern int LoadLibraryA(string lpLibFileName);
    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern int FreeLibrary(int hLibModule);
    /// <summary>
    /// Byte sizes used to size the marshaled buffers. 44 matches TCDTB_SettingChan under Pack = 4:
    /// one 4-byte int followed by five 8-byte doubles.
    /// </summary>
    const int sizeofDouble = 8;
    const int sizeofInt = 4;
    const int sizeofTCDTB_SettingChan = 44;
    protected const int fftSize = 161;
    /// <summary>
    /// Module handles returned by LoadLibraryA in the constructor and passed to FreeLibrary in
    /// Dispose. Zero means the load failed.
    /// </summary>
    private int JALVETROMultiFltIFHandle = 0;
    private int ciADTBGNIFHandle = 0;
    private double outputBoostLeft = 0;
    private double outputBoostRight = 0;

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_Init(string lpszInstallPath);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_PrepareRelease();

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_SetOutputBoostLeft(double OutputBoost_dB);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_SetOutputBoostRight(double OutputBoost_dB);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_SetInputAttenuationLeft(double InputAttenuation_dB);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_SetInputAttenuationRight(double InputAttenuation_dB);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_BeginMeasure();

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_EndMeasure();

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_SetBufferingParams(int nParamBufferingIn_ms, int nParamBufferingOut_ms);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_GetFftSpectrum(
      [MarshalAs(UnmanagedType.LPArray)] double[] pFftLeft_dBSPL,
      [MarshalAs(UnmanagedType.LPArray)] double[] pFftRight_dBSPL);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_SetFullScale(double fFullScale_dBSPL);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_GetInputLevelVu(
      ref double pVULeft_dBSPL,
      ref double pVURight_dBSPL);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_GetOutputLevelVu(
      ref double pVULeft_dBSPL,
      ref double pVURight_dBSPL);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_GetRecordingRms(ref double pRmsMono_dBSPL);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_SetupFft(int SimulatedFft);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_EnableSimulation(int SimulationEnable);

    [DllImport("JALVETROMultiFltIF.dll", CharSet = CharSet.Ansi)]
    private static extern int JALVETROMultiFltIF_ForceMono(int forceMono);

    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_Init(string lpszInstallPath);
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_PrepareRelease();
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SetOutputBoost(double OutputBoost_dB);
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SetOutputBoostLeft(double OutputBoost_dB);
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SetOutputBoostRight(double OutputBoost_dB);
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SetFullScale(double fullScaled_BSpl);
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SetFadeTime(int fadeTimeMs);
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SetAudiogram([MarshalAs(UnmanagedType.LPStruct)] TCDTB_Aud Aud);
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SetSetting( [MarshalAs(UnmanagedType.LPStruct)] TCDTB_Setting instrumentSetting);

    /// <summary>
    /// Fade time in milliseconds, pushed to the library once at the end of the constructor.
    /// </summary>
    int fadeTime = 200;

    /// <summary>
    /// Last value sent through HearingLossAdaptation. It starts at 1 and stays there until the
    /// protected setter is used.
    /// </summary>
    private double hearingLossAdaptation = 1;

    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SwitchHearImpSim(int oOn);
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SwitchHearInstSim(int oOn);
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_BeginMeasure();
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_EndMeasure();
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_FadeOut();
    [DllImport("ciADTBGNIF.dll", CharSet = CharSet.Ansi)]
    private static extern int ciADTBGNIF_SetHearingLossAdaptation(
        double hearingLossAdaptation);

    /// <summary>
    /// Audiogram frequencies in Hz, in the same order as CDTBAudFreq, so an enum value indexes its
    /// frequency here.
    /// </summary>
    private static int[] valueOfCDTBAudFreq = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
    private enum CDTBAudFreq
    {
      __125Hz = 0,
      __250Hz,
      __500Hz,
      __750Hz,
      _1000Hz,
      _1500Hz,
      _2000Hz,
      _3000Hz,
      _4000Hz,
      _6000Hz,
      _8000Hz,
      NumAudFrq
    }
    /// <summary>
    /// The 31 third-octave bands, indexed in the same order as valueOfCDTB3rdOctBnd. Num3rdOctBnd
    /// gives the channel count per ear.
    /// </summary>
    private enum CDTB3rdOctBnd
    {
      ____16Hz = 0,
      ____20Hz,
      ____31Hz,
      ____40Hz,
      ____50Hz,
      ____63Hz,
      ____80Hz,
      ___100Hz,
      ___125Hz,
      ___160Hz,
      ___200Hz,
      ___250Hz,
      ___315Hz,
      ___400Hz,
      ___500Hz,
      ___630Hz,
      ___800Hz,
      __1000Hz,
      __1250Hz,
      __1600Hz,
      __2000Hz,
      __2500Hz,
      __3150Hz,
      __4000Hz,
      __5000Hz,
      __6300Hz,
      __8000Hz,
      _10000Hz,
      _12500Hz,
      _16000Hz,
      _20000Hz,
      Num3rdOctBnd
    }

    /// <summary>
    /// Boundaries between neighbouring audiogram frequencies, each the geometric mean truncated to
    /// int. For example, sqrt(125*250) = 176.78 becomes 176, and sqrt(6000*8000) = 6928.2 becomes
    /// 6928. The ten values split the frequency axis into eleven slots.
    /// </summary>
    private static int[] SplittersOfCDTBAudFreq = {
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq.__125Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq.__250Hz]),
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq.__250Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq.__500Hz]),
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq.__500Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq.__750Hz]),
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq.__750Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq._1000Hz]),
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq._1000Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq._1500Hz]),
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq._1500Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq._2000Hz]),
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq._2000Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq._3000Hz]),
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq._3000Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq._4000Hz]),
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq._4000Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq._6000Hz]),
      (int)Math.Sqrt((double)valueOfCDTBAudFreq[(int)CDTBAudFreq._6000Hz] * (double)valueOfCDTBAudFreq[(int)CDTBAudFreq._8000Hz])
    };

    private static int[] valueOfCDTB3rdOctBnd = {
      16, 20, 31, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000, 20000 };

    protected enum ReturnState
    {
      NotReady,
      NewValue,
      SameValue
    }
    /// <summary>
    /// Eleven doubles stored in a byte array that marshals inline (SizeConst 11 * 8 = 88 bytes), so
    /// the native side sees a plain double[11]. Entries are read and written through the indexer.
    /// </summary>
    [StructLayout( LayoutKind.Sequential )]
    private class AudCurve
    {
      private static int length = (int) CDTBAudFreq.NumAudFrq;
      [MarshalAs( UnmanagedType.ByValArray, SizeConst = 11 * sizeofDouble )]
      private byte[] Data = new byte[length * sizeofDouble];
      public AudCurve()
      {
      }
      /// <summary>
      /// Both accessors pin Data so its address stays fixed while a double is copied at byte offset
      /// index * 8. Index 3, for example, lands at bytes 24 to 31. The pin is released in finally
      /// even if the copy throws.
      /// </summary>
      public double this[int index]
      {
        set
        {
          if ( ( index < 0 ) | ( index >= Length ) ) throw new IndexOutOfRangeException();

          GCHandle handle = GCHandle.Alloc( Data, GCHandleType.Pinned );
          try
          {
            IntPtr PtrData = handle.AddrOfPinnedObject();
            PtrData = new IntPtr( (int)PtrData + index * Marshal.SizeOf( typeof( double ) ) );
            Marshal.StructureToPtr( value, PtrData, true );
          }
          finally
          {
            handle.Free();
          }
        }
        get
        {
          if ( ( index < 0 ) | ( index >= Length ) ) throw new IndexOutOfRangeException();

          double returnValue;
          GCHandle handle = GCHandle.Alloc( Data, GCHandleType.Pinned );
          try
          {
            IntPtr PtrData = handle.AddrOfPinnedObject();
            PtrData = new IntPtr( (int)PtrData + index * Marshal.SizeOf( typeof( double ) ) );
            returnValue = (double)Marshal.PtrToStructure( PtrData, typeof( double ) );
          }
          finally
          {
            handle.Free();
          }
          return returnValue;
        }
      }
      public int Length
      {
        get
        {
          return length;
        }
      }
      /// <summary>
      /// Writes every point of the curve into its nearest slot. Slots the curve does not cover keep
      /// their earlier values, and when two points map to the same slot the later one wins.
      /// </summary>
      public void Initialize( IToneAudiogramCurve curve )
      {
        for ( int i = 0; i < curve.Count; i++ )
        {
          InsertPoint( curve[i] );
        }
      }
      /// <summary>
      /// Insert a Point at the specified frequency
      /// </summary>
      /// <param Name="tonePoint">The point holding the frequency and level to set</param>
      private void InsertPoint( ITonePoint tonePoint )
      {
        // The tone level is divided by 10 before storing, so a level of 450 is stored as 45.
        int frequencyIndex = 0;
        FindIndex( tonePoint.Frequency, out frequencyIndex );
        this[frequencyIndex] = tonePoint.Level / 10;
      }
      /// <summary>
      /// Find the index that matches the given frequency
      /// </summary>
      /// <param Name="Frequency">The Frequency to look for</param>
      /// <param Name="index">The index for the given frequency</param>
      private static void FindIndex( int Frequency, out int index )
      {
        index = 0;
        while ( index < SplittersOfCDTBAudFreq.Length )
        {
          if ( Frequency < SplittersOfCDTBAudFreq[index] ) return;
          index++;
        }
        return;
      }
    }
    /// <summary>
    /// One ear's audiogram: hearing-level curve, then discomfort curve, in that marshaled order.
    /// The constructor fills every slot with defaults of 0 for faHl and 110 for faUcl.
    /// </summary>
    [StructLayout( LayoutKind.Sequential )]
    private class TCDTB_AudOneEar
    {
      public AudCurve faHl = new AudCurve();
      public AudCurve faUcl = new AudCurve();
      public TCDTB_AudOneEar()
      {
        faHl[0] = 0; faHl[1] = 0; faHl[2] = 0; faHl[3] = 0; faHl[4] = 0; faHl[5] = 0;
        faHl[6] = 0; faHl[7] = 0; faHl[8] = 0; faHl[9] = 0; faHl[10] = 0;

        faUcl[0] = 110; faUcl[1] = 110; faUcl[2] = 110; faUcl[3] = 110; faUcl[4] = 110; faUcl[5] = 110;
        faUcl[6] = 110; faUcl[7] = 110; faUcl[8] = 110; faUcl[9] = 110; faUcl[10] = 110;
      }
    }
    /// <summary>
    /// Left ear then right ear, laid out back to back for ciADTBGNIF_SetAudiogram. A null curve
    /// passed to the four-argument constructor leaves that curve at its defaults of 0 or 110.
    /// </summary>
    [StructLayout( LayoutKind.Sequential )]
    public class TCDTB_Aud
    {
      TCDTB_AudOneEar audL = new TCDTB_AudOneEar();
      TCDTB_AudOneEar audR = new TCDTB_AudOneEar();

      public TCDTB_Aud()
      {
        ;
      }

      public TCDTB_Aud( IToneAudiogramCurve iLeftHtl, IToneAudiogramCurve iLeftUcl, IToneAudiogramCurve iRightHtl, IToneAudiogramCurve iRightUcl )
      {
        if ( iLeftHtl != null ) { audL.faHl.Initialize( iLeftHtl ); }
        if ( iLeftUcl != null ) { audL.faUcl.Initialize( iLeftUcl ); }
        if ( iRightHtl != null ) { audR.faHl.Initialize( iRightHtl ); }
        if ( iRightUcl != null ) { audR.faUcl.Initialize( iRightUcl ); }
      }
    }
    /// <summary>
    /// Thirty-one TCDTB_SettingChan records packed into a byte array of 31 * 44 bytes. The indexer
    /// copies one record in or out at offset index * 44, with the buffer pinned during the copy.
    /// </summary>
    [StructLayout( LayoutKind.Sequential )]
    private class SettingsArray
    {
      private static int length = (int) CDTB3rdOctBnd.Num3rdOctBnd;

      [MarshalAs( UnmanagedType.ByValArray, SizeConst = 31 * sizeofTCDTB_SettingChan )]
      private byte[] Data = new byte[length * sizeofTCDTB_SettingChan];

      public TCDTB_SettingChan this[int index]
      {
        set
        {
          if ( ( index < 0 ) | ( index >= Length ) ) throw new IndexOutOfRangeException();

          GCHandle handle = GCHandle.Alloc( Data, GCHandleType.Pinned );
          try
          {
            IntPtr PtrData = handle.AddrOfPinnedObject();
            PtrData = new IntPtr( (int)PtrData + index * Marshal.SizeOf( typeof( TCDTB_SettingChan ) ) );
            Marshal.StructureToPtr( value, PtrData, true );
          }
          finally
          {
            handle.Free();
          }
        }
        get
        {
          if ( ( index < 0 ) | ( index >= Length ) ) throw new IndexOutOfRangeException();

          TCDTB_SettingChan returnValue;
          GCHandle handle = GCHandle.Alloc( Data, GCHandleType.Pinned );
          try
          {
            IntPtr PtrData = handle.AddrOfPinnedObject();
            PtrData = new IntPtr( (int)PtrData + index * Marshal.SizeOf( typeof( TCDTB_SettingChan ) ) );
            returnValue = (TCDTB_SettingChan)Marshal.PtrToStructure( PtrData, typeof( TCDTB_SettingChan ) );
          }
          finally
          {
            handle.Free();
          }
          return returnValue;
        }
      }
      public int Length
      {
        get
        {
          return length;
        }
      }
    }
    /// <summary>
    /// The constructor gives each channel a default record whose nChan is i / 8, since 31 / 4 + 1 =
    /// 8. Channels 0–7 get 0, 8–15 get 1, 16–23 get 2 and 24–30 get 3. The default record also
    /// carries fCR 1 and zero gain, threshold and times.
    /// </summary>
    [StructLayout( LayoutKind.Sequential )]
    private class TCDTB_SettingOneEar
    {
      public SettingsArray scnChan = new SettingsArray();

      internal TCDTB_SettingOneEar()
      {
        int length = scnChan.Length / 4 + 1;
        for ( int i = 0; i < scnChan.Length; i++ )
        {
          scnChan[i] = new TCDTB_SettingChan( i / length );
        }
      }
    }
    /// <summary>
    /// Pack = 4 keeps the doubles on 4-byte boundaries, which gives the 44-byte record size that
    /// SettingsArray assumes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 4 )]
    private class TCDTB_SettingChan
    {
      public int nChan;                   // 0~30 are 31 channels 
      public double fGC_dB;               // gain applied in the channel
      public double fCR = 1.0;            // compression ratio in the channel
      public double fCK_dBSPL;            // compression threshold in the channel
      public double fAT_ms;               // attack time in the channel
      public double fRT_ms;               // release time in the channel
      internal TCDTB_SettingChan( int channel )
      { nChan = channel; }
    }
    /// <summary>
    /// The complete instrument setting sent to ciADTBGNIF_SetSetting: 31 channels for the left ear
    /// followed by 31 for the right.
    /// </summary>
    [StructLayout( LayoutKind.Sequential )]
    private class TCDTB_Setting
    {
      public TCDTB_SettingOneEar settingsL = new TCDTB_SettingOneEar();
      public TCDTB_SettingOneEar settingsR = new TCDTB_SettingOneEar();
    }

    /// <summary>
    /// The order matters: both libraries must load and both Init calls must succeed before the fade
    /// time can be sent. Any failure throws, so the object is never returned half set up.
    /// </summary>
    public MultiFilterWrapper( string installationPath )
    {
      OdsTrace.Instance.WriteVerbose( "Constructing ciADWrapper" );
      // Loading each library by full path lets the bare-name DllImport declarations above bind to
      // the already loaded module. A failed load is logged with the Win32 error code before
      // FileLoadException is thrown.
      string libraryName = installationPath + @"\JALVETROMultiFltIF.dll";
      JALVETROMultiFltIFHandle = LoadLibraryA( libraryName );
      if ( JALVETROMultiFltIFHandle != 0 )
      {
        OdsTrace.Instance.WriteVerbose( string.Format( CultureInfo.InvariantCulture, "File '{0}' loaded Successfully", libraryName ) );
      }
      else
      {
        int errorCode = Marshal.GetLastWin32Error();
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "LoadLibrary failed. Library = {0}, GetLastError returned {1}", libraryName, errorCode ) );
        throw new System.IO.FileLoadException( StringResource.strSoundSimulatorComponentNotFound, libraryName );
      }

      libraryName = installationPath + @"\ciADTBGNIF.dll";
      ciADTBGNIFHandle = LoadLibraryA( libraryName );
      if ( ciADTBGNIFHandle == 0 )
      {
        int errorCode = Marshal.GetLastWin32Error();
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "LoadLibrary failed. Library = {0}, GetLastError returned {1}", libraryName, errorCode ) );
        throw new System.IO.FileLoadException( StringResource.strSoundSimulatorComponentNotFound, libraryName );
      }

      ciADErrorCode result = ciADErrorCode.NoError;
      result = (ciADErrorCode)JALVETROMultiFltIF_Init( installationPath );
      if ( result != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_Init returned {0}", result.ToString() ) );
        throw new ciADFilterException( result );
      }
      result = (ciADErrorCode)ciADTBGNIF_Init( installationPath );
      if ( result != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_Init returned {0}", result.ToString() ) );
        throw new ciADFilterException( result );
      }

      SetFadeTime( this.fadeTime );

      OdsTrace.Instance.WriteVerbose( "ciADWrapper Constructed successfully" );
    }

    /// <summary>
    /// The releases run in the reverse order of initialization. Their errors are only logged, not
    /// thrown, so both libraries are always released and freed.
    /// </summary>
    public void Dispose()
    {
      ciADErrorCode result = (ciADErrorCode)ciADTBGNIF_PrepareRelease();
      if ( result != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_PrepareRelease returned {0}", result.ToString() ) );
      }
      result = (ciADErrorCode)JALVETROMultiFltIF_PrepareRelease();
      if ( result != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_PrepareRelease returned {0}", result.ToString() ) );
      }
      FreeLibrary( JALVETROMultiFltIFHandle );
      FreeLibrary( ciADTBGNIFHandle );
    }
    /// <summary>
    /// Starts the multi filter before the simulator. If the first start fails, the exception leaves
    /// the simulator not started.
    /// </summary>
    public void Run()
    {
      ciADErrorCode code = (ciADErrorCode)JALVETROMultiFltIF_BeginMeasure();
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_BeginMeasure returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
      code = (ciADErrorCode)ciADTBGNIF_BeginMeasure();
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_BeginMeasure returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }
    /// <summary>
    /// Stops the two libraries in the same order Run starts them. A failure in the first stop
    /// throws before the second library is stopped.
    /// </summary>
    public void Stop()
    {
      ciADErrorCode code = (ciADErrorCode)JALVETROMultiFltIF_EndMeasure();
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_EndMeasure returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
      code = (ciADErrorCode)ciADTBGNIF_EndMeasure();
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_EndMeasure returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }
    public bool HearImpSimOn
    {
      get
      {
        return this.hearImpSimOn;
      }
      // The cached flag is updated before the native call, so after a failed switch the getter
      // still reports the requested value.
      set
      {
        this.hearImpSimOn = value;
        ciADErrorCode code = (ciADErrorCode)ciADTBGNIF_SwitchHearImpSim( ( value ) ? ( 1 ) : ( 0 ) );
        if ( code != ciADErrorCode.NoError )
        {
          OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SwitchHearImpSim returned {0}", code.ToString() ) );
          throw new ciADFilterException( code );
        }
      }
    }

    public void HearInstSimOn( bool on )
    {
      ciADErrorCode code = (ciADErrorCode)ciADTBGNIF_SwitchHearInstSim( ( on ) ? ( 1 ) : ( 0 ) );
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SwitchHearInstSim returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }
    /// <summary>
    /// Any exception thrown by the native call makes this method return quietly. Only an error code
    /// returned by the library is logged and thrown.
    /// </summary>
    public void SetupFft( bool simulatedFft )
    {
      ciADErrorCode code;
      try
      {
        code = (ciADErrorCode)JALVETROMultiFltIF_SetupFft( ( simulatedFft ) ? ( 1 ) : ( 0 ) );
      }
      catch
      {
        return;
      }
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetupFft returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }

    /// <summary>
    /// Follows the same pattern as SetupFft: an exception from the call returns silently, while a
    /// returned error code throws ciADFilterException.
    /// </summary>
    public void EnableSimulation( bool simulationEnable )
    {
      ciADErrorCode code;
      try
      {
        code = (ciADErrorCode)JALVETROMultiFltIF_EnableSimulation( ( simulationEnable ) ? ( 1 ) : ( 0 ) );
      }
      catch
      {
        return;
      }
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetupFft returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }

    /// <summary>
    /// Builds nothing itself; the caller's TCDTB_Aud is marshaled by pointer as-is, so its layout
    /// must stay left then right, each with hearing level then discomfort.
    /// </summary>
    public void SetAudiogram( TCDTB_Aud audCurveSet )
    {
      ciADErrorCode code = (ciADErrorCode)ciADTBGNIF_SetAudiogram( audCurveSet );
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetAudiogram returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }
    public void SetFadeTime( int fadeTimeMs )
    {
      ciADErrorCode code = (ciADErrorCode)ciADTBGNIF_SetFadeTime( fadeTimeMs );
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetFadeTime returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }
    /// <summary>
    /// Sends the same full-scale level to both libraries, multi filter first. If that call fails,
    /// the simulator is left with its earlier value.
    /// </summary>
    public void SetFullScale( double fullScale )
    {
      ciADErrorCode code = (ciADErrorCode)JALVETROMultiFltIF_SetFullScale( fullScale );
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_SetFullScale returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
      code = (ciADErrorCode)ciADTBGNIF_SetFullScale( fullScale );
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetFullScale returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }

    protected double HearingLossAdaptation
    {
      get
      {
        return this.hearingLossAdaptation;
      }
      set
      {
        this.hearingLossAdaptation = value;
        ciADErrorCode code = (ciADErrorCode)ciADTBGNIF_SetHearingLossAdaptation( this.hearingLossAdaptation );
        if ( code != ciADErrorCode.NoError )
        {
          OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetFullScale returned {0}", code.ToString() ) );
          throw new ciADFilterException( code );
        }
      }
    }

    /// <summary>
    /// The value is cached, then sent to the simulator, then to the multi filter. A failure at the
    /// simulator stops before the multi filter is updated.
    /// </summary>
    public double OutputBoostLeft
    {
      get
      {
        return outputBoostLeft;
      }
      set
      {
        outputBoostLeft = value;
        ciADErrorCode code = (ciADErrorCode)ciADTBGNIF_SetOutputBoostLeft( value );
        if ( code != ciADErrorCode.NoError )
        {
          OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetOutputBoostLeft returned {0}", code.ToString() ) );
          throw new ciADFilterException( code );
        }
        code = (ciADErrorCode)JALVETROMultiFltIF_SetOutputBoostLeft( value );
        if ( code != ciADErrorCode.NoError )
        {
          OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_SetOutputBoostLeft returned {0}", code.ToString() ) );
          throw new ciADFilterException( code );
        }
      }
    }

    public double OutputBoostRight
    {
      get
      {
        return outputBoostRight;
      }
      set
      {
        outputBoostRight = value;
        ciADErrorCode code = (ciADErrorCode)ciADTBGNIF_SetOutputBoostRight( value );
        if ( code != ciADErrorCode.NoError )
        {
          OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetOutputBoostLeft returned {0}", code.ToString() ) );
          throw new ciADFilterException( code );
        }
        code = (ciADErrorCode)JALVETROMultiFltIF_SetOutputBoostRight( value );
        if ( code != ciADErrorCode.NoError )
        {
          OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_SetOutputBoostRight returned {0}", code.ToString() ) );
          throw new ciADFilterException( code );
        }
      }
    }

    /// <summary>
    /// Input attenuation goes to the multi filter only. Output boost, by contrast, goes to both
    /// libraries.
    /// </summary>
    public double InputAttenuationLeft
    {
      get
      {
        return inputAttenuationLeft;
      }
      set
      {
        inputAttenuationLeft = value;
        ciADErrorCode code = (ciADErrorCode)JALVETROMultiFltIF_SetInputAttenuationLeft( value );
        if ( code != ciADErrorCode.NoError )
        {
          OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_SetInputAttenuation returned {0}", code.ToString() ) );
          throw new ciADFilterException( code );
        }
      }
    }

    public double InputAttenuationRight
    {
      get
      {
        return inputAttenuationRight;
      }
      set
      {
        inputAttenuationRight = value;
        ciADErrorCode code = (ciADErrorCode)JALVETROMultiFltIF_SetInputAttenuationRight( value );
        if ( code != ciADErrorCode.NoError )
        {
          OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_SetInputAttenuation returned {0}", code.ToString() ) );
          throw new ciADFilterException( code );
        }
      }
    }

    public void SetBufferParameters( int bufferTimeIn, int bufferTimeOut )
    {
      ciADErrorCode code = (ciADErrorCode)JALVETROMultiFltIF_SetBufferingParams( bufferTimeIn, bufferTimeOut );
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetBufferingParams returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }

    public void ForceMono( bool forceMono )
    {
      ciADErrorCode code = (ciADErrorCode)JALVETROMultiFltIF_ForceMono( ( forceMono ) ? ( 1 ) : ( 0 ) );
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "JALVETROMultiFltIF_ForceMono returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }

    /// <summary>
    /// Starts from a fresh default setting on every call. An ear that earSelection does not include
    /// is sent with the constructor defaults (ratio 1, zero gain, threshold and times). Any
    /// EarStates value other than Stereo, LeftEar or RightEar sends defaults for both ears.
    /// </summary>
    public void SetInstrumentSettings( InstrumentSettings settings, EarStates earSelection )
    {
      TCDTB_Setting simulatorSettings = new TCDTB_Setting();
      if ( earSelection == EarStates.Stereo || earSelection == EarStates.LeftEar )
      {
        SetInstrumentSettingsOneEar( settings.left, simulatorSettings.settingsL );
      }
      if ( earSelection == EarStates.Stereo || earSelection == EarStates.RightEar )
      {
        SetInstrumentSettingsOneEar( settings.right, simulatorSettings.settingsR );
      }
      ciADErrorCode code = (ciADErrorCode)ciADTBGNIF_SetSetting( simulatorSettings );
      if ( code != ciADErrorCode.NoError )
      {
        OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "ciADTBGNIF_SetSettings returned {0}", code.ToString() ) );
        throw new ciADFilterException( code );
      }
    }
    /// <summary>
    /// Maps a band index 0–30 onto a 19-entry gain table that starts at the 125 Hz band. Bands 0–7
    /// (16–100 Hz) reuse gain[0], band 8 uses gain[0], band 26 (8000 Hz) uses gain[18], and bands
    /// 27–30 reuse gain[18]. An out-of-range index or a shorter table throws.
    /// </summary>
    private double GetGain( double[] gain, int index )
    {
      if ( index < 0 || index >= 31 )
      {
        throw new IndexOutOfRangeException();
      }
      if ( gain.Length < 19 )
      {
        throw new ArgumentException();
      }
      if ( index < 8 )
      {
        return gain[0];
      }
      if ( index > 26 )
      {
        return gain[18];
      }
      return gain[index - 8];
    }


    /// <summary>
    /// Splits the 31 bands into four groups at three crossover frequencies, with the fourth group
    /// ending at 20000 Hz so it takes every remaining band. For crossovers 500, 2000 and 5000,
    /// bands 0–14 (16–500 Hz) form group 0, 15–20 group 1, 21–24 group 2 and 25–30 group 3. Each
    /// band in a group gets that group's reaction times, compression and threshold.
    /// </summary>
    private void SetInstrumentSettingsOneEar( InstrumentSettingsOneEar settings, TCDTB_SettingOneEar simulatorSettings )
    {
      int channel = 0;
      for ( int i = 0; i < 4; i++ )
      {
        int crossOverFrequencyIndex = i < 3 ? settings.CrossOverFrequency[i] : valueOfCDTB3rdOctBnd[valueOfCDTB3rdOctBnd.Length - 1];
        // Crossovers above the highest band frequency of 20000 Hz are rejected before any channel
        // of this group is written.
        if ( crossOverFrequencyIndex > valueOfCDTB3rdOctBnd[valueOfCDTB3rdOctBnd.Length - 1] )
        {
          OdsTrace.Instance.WriteError( string.Format( CultureInfo.InvariantCulture, "CrossOverFrequency in Index {0} out of range value = {1}", i, crossOverFrequencyIndex ) );
          throw new ArgumentOutOfRangeException( string.Format( CultureInfo.InvariantCulture, "CrossOverFrequency in Index {0} out of range value = {1}", i, crossOverFrequencyIndex ) );
        }
        // channel is never reset between groups, so each group picks up where the previous one
        // stopped. A crossover lower than the previous one adds no bands to that group.
        while ( channel < (int)CDTB3rdOctBnd.Num3rdOctBnd && valueOfCDTB3rdOctBnd[channel] <= crossOverFrequencyIndex )
        {
          // nChan is set to the group index i, matching the grouping used by the
          // TCDTB_SettingOneEar defaults.
          TCDTB_SettingChan simulatorSetting = new TCDTB_SettingChan( i );
          {
            //Compression
            simulatorSetting.fAT_ms = settings.Reaction[i].attack;
            simulatorSetting.fRT_ms = settings.Reaction[i].release;
            double compressionRatio =
                settings.Compression[i].CompressionRatio;
            // Ratios of 0.5 or more are sent inverted, so 2.0 becomes fCR 0.5. Below 0.5 or NaN,
            // the band is left uncompressed with fCR 1 and 0 dB gain. A NaN gain is also replaced
            // by 0.
            if ( compressionRatio >= 0.5 && !double.IsNaN( compressionRatio ) )
            {
              simulatorSetting.fCR = 1 / compressionRatio;
              simulatorSetting.fGC_dB = GetGain( settings.gain, channel );
              if ( double.IsNaN( simulatorSetting.fGC_dB ) )
              {
                simulatorSetting.fGC_dB = 0;
              }
            }
            else
            {
              simulatorSetting.fCR = 1;
              simulatorSetting.fGC_dB = 0;
            }
            simulatorSetting.fCK_dBSPL = settings.Compression[i].CompressionThreshold;

            simulatorSettings.scnChan[channel] = simulatorSetting;
          }
          channel++;
        }
      }
    }
    /// <summary>
    /// The native call fills both caller-supplied arrays. A return of 1 means a new spectrum was
    /// delivered.
    /// </summary>
    protected bool GetNewFft( double[] fftLeft, double[] fftRight )
    {
      return JALVETROMultiFltIF_GetFftSpectrum( fftLeft, fftRight ) == 1 /*TRUE*/;
    }
    /// <summary>
    /// Returns false and leaves vuData untouched when the library reports no new reading. Otherwise
    /// both channel levels are converted with TonePoint.IntLevel.
    /// </summary>
    public bool GetNewInputVu( VuData vuData )
    {
      double vuLeft = 0.0;
      double vuRight = 0.0;
      if ( JALVETROMultiFltIF_GetInputLevelVu( ref vuLeft, ref vuRight ) != 1 /*TRUE*/ ) return false;
      vuData.VuLeft = TonePoint.IntLevel( vuLeft );
      vuData.VuRight = TonePoint.IntLevel( vuRight );
      return true;
    }
    public bool GetNewOutputVu( VuData vuData )
    {
      double vuLeft = 0.0;
      double vuRight = 0.0;
      if ( JALVETROMultiFltIF_GetOutputLevelVu( ref vuLeft, ref vuRight ) != 1 /*TRUE*/ ) return false;
      vuData.VuLeft = TonePoint.IntLevel( vuLeft );
      vuData.VuRight = TonePoint.IntLevel( vuRight );
      return true;
    }
    /// <summary>
    /// The native return code is not checked here. The property returns whatever the call wrote,
    /// starting from 0.0.
    /// </summary>
    public double GetNewRecordingRms
    {
      get
      {
        double value = 0.0;
        JALVETROMultiFltIF_GetRecordingRms( ref value );
        return value;
      }
    }
  }
}
