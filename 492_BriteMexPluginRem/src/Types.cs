using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm;

namespace BriteMex.Plugin.Rem
{
  /// <summary>
  /// Container for the shared types of the plug-in; nested classes, enums and delegates are reached
  /// as Types.X, and the static helpers map between Ear and EarStates.
  /// </summary>
  public class Types
  {
    #region Inner classes

    /// <summary>
    /// Converter for BinauralCheckBehavior; the Stop value is hidden, so it never appears in lists
    /// built by this converter even though it remains a valid enum value.
    /// </summary>
    public class BinauralCheckBehaviorTypeConverter : LocalEnumTypeConverter
    {
      public BinauralCheckBehaviorTypeConverter()
      {
        Hide(BinauralCheckBehavior.Stop);
      }
    }

    /// <summary>
    /// Base converter that hides every ViewMode not in the supplied list, so each test modality
    /// only offers its own view modes. Display strings come from EnumStrings.
    /// </summary>
    public class ViewModeConverter : EnumTypeConverter
    {
      public ViewModeConverter(List<ViewMode> supportedViewModes)
      : base(typeof(EnumStrings))
      {
        // Walks all enum values rather than the supported list, so a ViewMode added to the enum
        // later is hidden by default until it is added to a supported list.
        foreach (ViewMode viewMode in Enum.GetValues(typeof(ViewMode)))
        {
          if (!supportedViewModes.Contains(viewMode))
          {
            Hide(viewMode);
          }
        }
      }
    }

    /// <summary>
    /// The private parameterless constructors on these subclasses feed a fixed static list to the
    /// base; they are meant to be created through TypeConverter attributes, not with new.
    /// </summary>
    public class ReurViewModeConverter : ViewModeConverter
    {
      private ReurViewModeConverter()
        : base(ReurViewModes)
      {
      }
    }

    public class ReorViewModeConverter : ViewModeConverter
    {
      private ReorViewModeConverter()
        : base(ReorViewModes)
      {
      }
    }

    public class RearViewModeConverter : ViewModeConverter
    {
      private RearViewModeConverter()
        : base(RearViewModes)
      {
      }
    }

    public class NoiseReductionViewModeConverter : ViewModeConverter
    {
      private NoiseReductionViewModeConverter()
        : base(NoiseReductionViewModes)
      {
      }
    }

    public class FreeStyleViewModeConverter : ViewModeConverter
    {
      private FreeStyleViewModeConverter()
        : base(FreeStyleViewModes)
      {
      }
    }
    /// <summary>
    /// Same hiding scheme as ViewModeConverter, but for ViewRange, and built on
    /// LocalEnumTypeConverter without an explicit resource type.
    /// </summary>
    public class ViewRangeConverter : LocalEnumTypeConverter
    {
      public ViewRangeConverter(List<ViewRange> supportedViewRanges)
      {
        // Example: with GainViewRanges, dB_m30_60 stays visible while dB_10_100 and dB_60_150 are
        // hidden, because they are not in that list.
        foreach (ViewRange viewRange in Enum.GetValues(typeof(ViewRange)))
        {
          if (!supportedViewRanges.Contains(viewRange))
          {
            Hide(viewRange);
          }
        }
      }
    }

    /// <summary>
    /// Offers the ranges in SplViewRanges; these are levels starting at 0 dB or higher, plus
    /// Automatic.
    /// </summary>
    public class SplViewRangeConverter : ViewRangeConverter
    {
      private SplViewRangeConverter()
        : base(SplViewRanges)
      {
      }
    }

    /// <summary>
    /// Offers the ranges in GainViewRanges, which allow negative lower bounds down to -30 dB.
    /// </summary>
    public class GainViewRangeConverter : ViewRangeConverter
    {
      private GainViewRangeConverter()
        : base(GainViewRanges)
      {
      }
    }

    public class HlViewRangeConverter : ViewRangeConverter
    {
      private HlViewRangeConverter()
        : base(HlViewRanges)
      {
      }
    }

    /// <summary>
    /// Converter for FrequencyWeighting that hides nothing and takes its display strings from
    /// EnumStrings.
    /// </summary>
    public class FrequencyWeightingConverter : EnumTypeConverter
    {
      private FrequencyWeightingConverter()
        : base(typeof(EnumStrings))
      {
      }
    }

    /// <summary>
    /// This EventArgs is used for events with boolean arguments.
    /// </summary>
    public class BoolEventArgs : EventArgs
    {
      private readonly bool state;

      /// <summary>Constructor for this event.</summary>
      /// <param name="state">State of the argument.</param>
      public BoolEventArgs(bool state)
      {
        this.state = state;
      }

      /// <summary>
      /// Property for checkbox checked state.
      /// </summary>
      public bool State
      {
        get
        {
          return state;
        }
      }
    }

    /// <summary>
    /// This EventArgs is used for events with integer arguments.
    /// </summary>
    public class IntEventArgs : EventArgs
    {
      private readonly int newValue;

      /// <summary>Constructor for this event.</summary>
      /// <param name="newValue">New value of the argument.</param>
      public IntEventArgs(int newValue)
      {
        this.newValue = newValue;
      }

      /// <summary>
      /// Property for new value.
      /// </summary>
      public int Value
      {
        get
        {
          return newValue;
        }
      }
    }

    /// <summary>
    /// This EventArgs is used for events with char arguments.
    /// </summary>
    public class CharEventArgs : EventArgs
    {
      private readonly char newValue;

      /// <summary>Constructor for this event.</summary>
      /// <param name="newValue">New value of the argument.</param>
      public CharEventArgs(char newValue)
      {
        this.newValue = newValue;
      }

      /// <summary>
      /// Property for new value.
      /// </summary>
      public char Value
      {
        get
        {
          return newValue;
        }
      }
    }

    /// <summary>
    /// This EventArgs is used for events with string arguments.
    /// </summary>
    public class StringEventArgs : EventArgs
    {
      private readonly string theString;

      /// <summary>Constructor for this event.</summary>
      /// <param name="theString">New value of the argument.</param>
      public StringEventArgs(string theString)
      {
        this.theString = theString;
      }

      /// <summary>
      /// Property for new value.
      /// </summary>
      public string TheString
      {
        get
        {
          return theString;
        }
      }
    }

    /// <summary>
    /// This EventArgs is used for warning events.
    /// </summary>
    public class WarningEventArgs : EventArgs
    {
      /// <summary>
      /// Unlike the other fields this one is not readonly, although no setter is shown.
      /// </summary>
      private ErrorCode errorCode;
      private readonly Guid warningId;
      private readonly string warningtext;
      /// <summary>
      /// Retry is settable so that a handler can change the value before the raiser reads it back.
      /// </summary>
      private bool retry;

      /// <summary>Constructor for this event.</summary>
      public WarningEventArgs(ErrorCode errorCode, Guid warningId, string warningtext) : this(errorCode, warningId, warningtext, false) {}

      /// <summary>Constructor for this event.</summary>
      /// <param name="warningId">Id of the warning.</param>
      /// <param name="warningtext">The warning text.</param>
      /// <param name="retry">Determine if the warning operations should be retried.</param>
      public WarningEventArgs(ErrorCode errorCode, Guid warningId, string warningtext, bool retry)
      {
        this.errorCode = errorCode;
        this.warningId = warningId;
        this.warningtext = warningtext;
        this.retry = retry;
      }

      public ErrorCode ErrorCode
      {
        get { return errorCode; }
      }
      /// <summary>
      /// Property for warning id.
      /// </summary>
      public Guid WarningId
      {
        get {
          return warningId; 
        }
      }

      /// <summary>
      /// Property for warning text.
      /// </summary>
      public string WarningText
      {
        get
        {
          return warningtext; 
        }
      }

      /// <summary>
      /// Property to determine if operations should be retried, or if user must correct some error.
      /// </summary>
      public bool Retry
      {
        get
        {
          return retry;
        }
        set
        {
          retry = value;
        }
      }

      /// <summary>
      /// Left false by both constructors; handlers set it to report the outcome back to the raiser.
      /// </summary>
      public bool ResultOk { get; set; }
    }

    /// <summary>
    /// This EventArgs is used for events with legend curve selection.
    /// </summary>
    public class LegendCurveSelectionEventArgs<T> : EventArgs
    {
      private readonly T id;
      private bool selected;

      /// <summary>Constructor for this event.</summary>
      /// <param name="id">Id of selection.</param>
      /// <param name="selected">If chosen to show or not.</param>
      public LegendCurveSelectionEventArgs(T id, bool selected)
      {
        this.id = id;
        this.selected = selected;
      }

      /// <summary>
      /// Property for id.
      /// </summary>
      public T Id
      {
        get
        {
          return id;
        }
      }

      /// <summary>
      /// Property for selection.
      /// </summary>
      public bool Selected
      {
        get
        {
          return selected;
        }
      }
    }
    /// <summary>
    /// This EventArgs is used for events with user comments.
    /// </summary>
    public class UserCommentEventArgs<T> : EventArgs
    {
      private readonly T id;
      private readonly Ear ear;
      private string comment;

      /// <summary>Constructor for this event.</summary>
      /// <param name="id">Id of selection.</param>
      /// <param name="comment">User comment.</param>
      public UserCommentEventArgs(T id, Ear ear, string comment)
      {
        this.id = id;
        this.ear = ear;
        this.comment = comment;
      }

      /// <summary>
      /// Property for id.
      /// </summary>
      public T Id
      {
        get
        {
          return id;
        }
      }

      /// <summary>
      /// Property for ear.
      /// </summary>
      public Ear Ear
      {
        get
        {
          return ear;
        }
      }

      /// <summary>
      /// Property for user comment.
      /// </summary>
      public string Comment
      {
        get
        {
          return comment;
        }
      }
    }

    /// <summary>
    /// This EventArgs is used for legend events.
    /// </summary>
    public class LegendEventArgs<T> : EventArgs
    {
      private readonly int id;
      private readonly T ear;

      /// <summary>Constructor for this event.</summary>
      /// <param name="ear">Ear.</param>
      /// <param name="id">Id of curve.</param>
      public LegendEventArgs(T ear, int id)
      {
        this.id = id;
        this.ear = ear;
      }

      /// <summary>
      /// Property for curve id.
      /// </summary>
      public int Id
      {
        get
        {
          return id;
        }
      }

      /// <summary>
      /// Property for ear.
      /// </summary>
      public T Ear
      {
        get
        {
          return ear;
        }
      }

    }

    /// <summary>
    /// This EventArgs is used for test modality events.
    /// </summary>
    public class TestModalityEventArgs : EventArgs
    {
      private readonly TestModality testModality;

      /// <summary>Constructor for this event.</summary>
      /// <param name="testModality">Test modality</param>
      public TestModalityEventArgs(TestModality testModality)
      {
        this.testModality = testModality;
      }

      /// <summary>
      /// Property for new value.
      /// </summary>
      public TestModality CurrentTestModality
      {
        get
        {
          return testModality;
        }
      }
    }

    /// <summary>
    /// Keeps a tri-state answer: not yet answered, positive, or negative.
    /// </summary>
    public class ResponseEventArgs<T> : EventArgs<T>
    {
      #region Private fields

      private bool? positiveResponse;

      #endregion

      #region Constructors

      public ResponseEventArgs(T value) : base(value) {}

      #endregion

      #region Public properties

      public bool HasResponse
      {
        // False until PositiveResponse has been set once, even if it was set to false.
        get { return positiveResponse.HasValue; }
      }

      public bool PositiveResponse
      {
        get
        {
          // Reads as false when no answer was given, so check HasResponse to tell "no" apart from
          // "not answered".
          if (!positiveResponse.HasValue) return false;
          return positiveResponse.Value;
        }
        set { positiveResponse = value; }
      }

      #endregion
    }
  
    /// <summary>
    /// Plain data holder describing an error, including whether it should be shown to the user in a
    /// dialog.
    /// </summary>
    public class ErrorOccurred
    {
      public ErrorCode ErrorCode { get; set; }
      public string Text { get; set; }
      public bool ShowErrorDialog { get; set; }
    }

    /// <summary>
    /// Implements an exception to be thrown when an unsupported test modality exception occurs.
    /// </summary>
    [Serializable]
    public class UnsupportedTestModalityException : ApplicationException
    {
      /// <SUMMARY>Constructor to an UnsupportedTestModalityException without message</SUMMARY>
      public UnsupportedTestModalityException() : base(StringResource.strUnsupportedTestModality) {}

      /// <SUMMARY>Constructor to an UnsupportedTestModalityException</SUMMARY>
      public UnsupportedTestModalityException(string s) : base(s) {}

      /// <SUMMARY>Constructor to an UnsupportedTestModalityException</SUMMARY>
      public UnsupportedTestModalityException(string s, Exception e) : base(s, e) {}

      /// <SUMMARY>Constructor to an UnsupportedTestModalityException</SUMMARY>
      protected UnsupportedTestModalityException(SerializationInfo info, StreamingContext context)
        : base(info, context)
      {
      }
    }

    /// <summary>
    /// Implements an exception to be thrown when an unsupported curve type is encountered.
    /// </summary>
    [Serializable]
    public class UnsupportedCurveTypeException : ApplicationException
    {
      /// <SUMMARY>Constructor to an UnsupportedCurveTypeException without message</SUMMARY>
      public UnsupportedCurveTypeException() : base(StringResource.strUnsupportedCurveType) {}

      /// <SUMMARY>Constructor to an UnsupportedCurveTypeException</SUMMARY>
      public UnsupportedCurveTypeException(string s) : base(s) {}

      /// <SUMMARY>Constructor to an UnsupportedCurveTypeException</SUMMARY>
      public UnsupportedCurveTypeException(string s, Exception e) : base(s, e) {}

      /// <SUMMARY>Constructor to an UnsupportedCurveTypeException</SUMMARY>
      protected UnsupportedCurveTypeException(SerializationInfo info, StreamingContext context)
        : base(info, context)
      {
      }
    }

    /// <summary>
    /// Implements an exception to be thrown when an unsupported ear state is encountered.
    /// </summary>
    [Serializable]
    public class UnsupportedEarStateException : ApplicationException
    {
      /// <SUMMARY>Constructor to an UnsupportedEarStateException without message</SUMMARY>
      public UnsupportedEarStateException() : base(StringResource.strUnsupportedEarState) {}

      /// <SUMMARY>Constructor to an UnsupportedEarStateException</SUMMARY>
      public UnsupportedEarStateException(string s) : base(s) {}

      /// <SUMMARY>Constructor to an UnsupportedEarStateException</SUMMARY>
      public UnsupportedEarStateException(string s, Exception e) : base(s, e) {}

      /// <SUMMARY>Constructor to an UnsupportedEarStateException</SUMMARY>
      protected UnsupportedEarStateException(SerializationInfo info, StreamingContext context)
        : base(info, context)
      {
      }
    }

    /// <summary>
    /// Implements an exception to be thrown when a user doesn't accept something.
    /// </summary>
    [Serializable]
    public class NotAcceptedByUserException : ApplicationException
    {
      /// <SUMMARY>Constructor to an NotAcceptedByUserException</SUMMARY>
      public NotAcceptedByUserException() {}

      /// <SUMMARY>Constructor to an NotAcceptedByUserException</SUMMARY>
      public NotAcceptedByUserException(string s) : base(s) {}

      /// <SUMMARY>Constructor to an NotAcceptedByUserException</SUMMARY>
      public NotAcceptedByUserException(string s, Exception e) : base(s, e) {}

      /// <SUMMARY>Constructor to an NotAcceptedByUserException</SUMMARY>
      protected NotAcceptedByUserException(SerializationInfo info, StreamingContext context)
        : base(info, context)
      {
      }
    }

    /// <summary>
    /// Implements an exception to be thrown when an invalid selection is made.
    /// </summary>
    [Serializable]
    public class InvalidSelectionException : ApplicationException
    {
      /// <SUMMARY>Constructor to an InvalidSelectionException</SUMMARY>
      public InvalidSelectionException() {}

      /// <SUMMARY>Constructor to an InvalidSelectionException</SUMMARY>
      public InvalidSelectionException(string s) : base(s) {}

      /// <SUMMARY>Constructor to an InvalidSelectionException</SUMMARY>
      public InvalidSelectionException(string s, Exception e) : base(s, e) {}

      /// <SUMMARY>Constructor to an InvalidSelectionException</SUMMARY>
      protected InvalidSelectionException(SerializationInfo info, StreamingContext context)
        : base(info, context)
      {
      }
    }

    #endregion

    #region Static readonly values
    /// <summary>
    /// Supported view modes per test modality, used by the matching ViewModeConverter subclasses.
    /// Only Rear adds Reig and Paa. These are public mutable lists, so changing one at run time
    /// changes what the converters offer.
    /// </summary>
    public static List<ViewMode> ReurViewModes = new List<ViewMode> { ViewMode.Response, ViewMode.Gain };
    public static List<ViewMode> ReorViewModes = new List<ViewMode> { ViewMode.Response, ViewMode.Gain };
    public static List<ViewMode> RearViewModes = new List<ViewMode> { ViewMode.Response, ViewMode.Gain, ViewMode.Reig, ViewMode.Paa };
    public static List<ViewMode> NoiseReductionViewModes = new List<ViewMode> { ViewMode.Response, ViewMode.Gain };
    public static List<ViewMode> FreeStyleViewModes = new List<ViewMode> { ViewMode.Response, ViewMode.Gain };

    /// <summary>
    /// Each name reads as lower and upper bound in dB, where "m" means minus; for example dB_m30_60
    /// spans -30 dB to 60 dB, a 90 dB window.
    /// </summary>
    public static List<ViewRange> GainViewRanges = new List<ViewRange>
    {
      ViewRange.Automatic,
      ViewRange.dB_m30_60,
      ViewRange.dB_m20_70,
      ViewRange.dB_m10_80,
      ViewRange.dB_0_90
    };

    /// <summary>
    /// The order here is the order the values are checked against, not the enum order; dB_0_140
    /// comes last even though it is declared earlier in ViewRange.
    /// </summary>
    public static List<ViewRange> SplViewRanges = new List<ViewRange>
    {
      ViewRange.Automatic,
      ViewRange.dB_0_90,
      ViewRange.dB_10_100,
      ViewRange.dB_20_110,
      ViewRange.dB_30_120,
      ViewRange.dB_40_130,
      ViewRange.dB_50_140,
      ViewRange.dB_60_150,
      ViewRange.dB_0_140
    };

    public static List<ViewRange> HlViewRanges = new List<ViewRange>
    {
      ViewRange.Automatic,
      ViewRange.dB_m20_70,
      ViewRange.dB_m10_80,
      ViewRange.dB_0_90,
      ViewRange.dB_10_100,
      ViewRange.dB_m10_120
    };

    /// <summary>
    /// Fixed order Left then Right, for code that iterates over both ears.
    /// </summary>
    public static ReadOnlyList<Ear> EarValues { get; } = new ReadOnlyList<Ear> { Ear.Left, Ear.Right };

    /// <summary>
    /// Shared cached instances returned by GetEars and GetEarStates. Callers receive the same
    /// object every time, so adding to or removing from a returned list changes the result of every
    /// later call.
    /// </summary>
    private static readonly List<Ear> _bothEarsList = new List<Ear> { Ear.Left, Ear.Right };

    private static readonly List<Ear> _leftEarList = new List<Ear> { Ear.Left };

    private static readonly List<Ear> _rightEarList = new List<Ear> { Ear.Right };

    private static readonly List<Ear> _noEarList = new List<Ear>();

    private static readonly IEnumerable<EarStates> _bothEarStatesList = new List<EarStates>
                                               {
                                                 EarStates.Left,
                                                 EarStates.Right
                                               };

    private static readonly IEnumerable<EarStates> _leftEarStatesList = new List<EarStates> { EarStates.Left };

    private static readonly IEnumerable<EarStates> _rightEarStatesList = new List<EarStates> { EarStates.Right };

    private static readonly IEnumerable<EarStates> _noEarStatesList = new List<EarStates>();

    #endregion

    /// <summary>
    /// Maps Left and Right directly; any other Ear value becomes EarStates.None.
    /// </summary>
    public static EarStates ToEarStates(Ear ear)
    {
      switch (ear)
      {
        case Ear.Left:
          return EarStates.Left;
        case Ear.Right:
          return EarStates.Right;
        default:
          return EarStates.None;
      }
    }

    /// <summary>
    /// Not a true inverse of ToEarStates: None, Both or any other value falls back to Ear.Left
    /// instead of failing.
    /// </summary>
    public static Ear ToEar(EarStates earStates)
    {
      switch (earStates)
      {
        case EarStates.Left:
          return Ear.Left;
        case EarStates.Right:
          return Ear.Right;
        default:
          return Ear.Left;
      }
    }

    /// <summary>
    /// Throws for anything other than Left or Right, unlike ToEar, which quietly falls back to
    /// Left.
    /// </summary>
    public static Ear OppositeEar(Ear ear)
    {
      if (ear == Ear.Left)
      {
        return Ear.Right;
      }
      if (ear == Ear.Right)
      {
        return Ear.Left;
      }
      throw new ArgumentException("Unknown ear");
    }


    /// <summary>
    /// EarStates overload with the same behaviour; Both and None throw ArgumentException.
    /// </summary>
    public static EarStates OppositeEar(EarStates ear)
    {
      if (ear == EarStates.Left)
      {
        return EarStates.Right;
      }
      if (ear == EarStates.Right)
      {
        return EarStates.Left;
      }
      throw new ArgumentException("Unknown ear");
    }

    /// <summary>
    /// Expands a probe selection into the single ears it covers; Both gives Left then Right. Any
    /// other value gives the shared empty list, never null.
    /// </summary>
    public static List<Ear> GetEars(EarStates probeSelection)
    {
      switch (probeSelection)
      {
        case EarStates.Left:
          return _leftEarList;
        case EarStates.Right:
          return _rightEarList;
        case EarStates.Both:
          return _bothEarsList;
      }
      return _noEarList;
    }

    /// <summary>
    /// Always Left then Right, whatever the current selection is.
    /// </summary>
    public static IEnumerable<EarStates> LeftAndRightEarStates
    {
      get
      {
        return _bothEarStatesList;
      }
    }

    /// <summary>
    /// Same as GetEars, but yields EarStates; unmatched values give an empty sequence.
    /// </summary>
    public static IEnumerable<EarStates> GetEarStates(EarStates probeSelection)
    {
      switch (probeSelection)
      {
        case EarStates.Left:
          return _leftEarStatesList;
        case EarStates.Right:
          return _rightEarStatesList;
        case EarStates.Both:
          return _bothEarStatesList;
      }
      return _noEarStatesList;
    }

    /// <summary>
    /// True when the selection covers the given ear. With Both, the result is true for any value of
    /// ear, even None. Any other selection, such as None, gives false.
    /// </summary>
    public static bool IncludesEar(EarStates probeSelection, EarStates ear)
    {
      switch (probeSelection)
      {
        case EarStates.Left:
          return ear == EarStates.Left;
        case EarStates.Right:
          return ear == EarStates.Right;
        case EarStates.Both:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Looks up a localized text in EnumStrings for the current UI culture. When no entry exists,
    /// it returns the enum name followed by a marker instead of null, so the missing translation
    /// shows up in the UI.
    /// </summary>
    public static string GetEnumString(BinauralCheckBehavior behaviour)
    {
      string resourceStr = EnumStrings.ResourceManager.GetString(behaviour.ToString(), CultureInfo.CurrentUICulture);

      if (resourceStr != null)
        return resourceStr;
      else
        return behaviour.ToString() + "  (Not Translated!)";
    }

    /// <summary>
    /// Behaviour for a stand alone REM application when of detecting asymmetric fittings (binaural check)
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    [TypeConverter(typeof(BinauralCheckBehaviorTypeConverter))]
    public enum BinauralCheckBehavior
    {
      /// <summary>
      /// Stored by name through XmlType, so renaming a member breaks saved settings; Stop is hidden
      /// by the type converter.
      /// </summary>
      IgnoreAsymmetry,
      Ask,
      Sequential_LR,
      Stop,
      // names the REM configuration (477) uses
      AskIfPreviouslyUsed,
      // The REM player control's (489) names: no action ignores the asymmetry, asking the
      // user is Ask; forcing and musical analysis have no counterpart (new values)
      [Browsable(false)] NoAction = IgnoreAsymmetry,
      [Browsable(false)] AskUser = Ask,
      [Browsable(false)] Force = 53248,
      [Browsable(false)] MusicalAnalysis = 53249,
    }

    public enum BinauralCheckStatus
    {
      BelowLowerLimit,
      BelowUpperLimit,
      AboveUpperLimit,
      // The REM player control's (489) names, in the same order: inside the limits, beyond
      // the first (lower) and beyond the second (upper) limit
      InsideLimits = BelowLowerLimit,
      ExceedingFirstLimit = BelowUpperLimit,
      ExceedingSecondLimit = AboveUpperLimit
    }

    /// <summary>
    /// Spefies a BoolEventHandler.
    /// </summary>
    public delegate void BoolEventHandler(object sender, BoolEventArgs e);

    /// <summary>
    /// Spefies a CharEventHandler.
    /// </summary>
    public delegate void CharEventHandler(object sender, CharEventArgs e);

    public enum ConfigurationAction
    {
      NA,
      Connection,
      RoomCalibration,
      SoundcardNotAvailable,
      // Names the IMC command handlers (486) and the service interface (489) use: no
      // action, connect (and connect again), calibrate the room; replace the device and verify the
      // configuration have no counterpart
      None = NA,
      Connect = Connection,
      Calibrate = RoomCalibration,
      Reconnect = Connection,
      Replace = 32769,
      VerifyConfiguration = 32770
    }

    public static class Const
    {
      /// <summary>
      /// Index constants used to tell the real-ear entry apart from the coupler entry in RECD data.
      /// </summary>
      public const int RecdRealEarIx = 0;
      public const int RecdCouplerIx = 1;
    }

    /// <summary>
    /// Enum for configuration information
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CurveSmoothing
    {
      Off,
      Low,
      Medium,
      High
    }

    /// <summary>
    /// Enum for configuration information.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DualGraphView
    {
      LeftRight,
      RightLeft,
      // names the REM configuration (477) uses
      None,
      // The name the probe-tube legend (495) uses for the right ear first
      [Browsable(false)] Parallel = RightLeft,
      // The probe-tube calibration dialog's (496) name for the swapped (right ear first) view
      [Browsable(false)] Switched = RightLeft,
      // The VU meter panel's (494) names of the left and the right meter first
      BestLeft = LeftRight,
      BestRight = RightLeft,
    }

    public enum FeedbackActionRequest
    {
      Stop,
      Pause,
      Resume,
      Reset,
      // no request (the REM graph, 494)
      None = 49152,
    }

    /// <summary>
    /// Enum for configuration information: Behaviour when feedback is detected during measurements.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum FeedbackDetectionBehavior
    {
      Off,
      Ask,
      Continue,
      Stop,
      // names the REM configuration (477) uses
      PreferOff,
      // The REM graph's (494) names: ask once and stop, stop, only warn and go on; Automatic has no counterpart
      None = Off,
      StopMeasurementShowWarning = Ask,
      StopMeasurementOnly = Stop,
      ShowWarningOnly = Continue,
      Automatic = 49152,
    }

    /// <summary>
    /// FittingMode to determine what to fit and how the curves look like.
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum FittingMode
    {
      RealEar,
      Coupler,
      [Browsable(false)] Default = RealEar, // the fitting mode a record entry gets unless told (479)
      // names the REM configuration (477) uses
      Automatic = 2,
      None = 3,
      FITTING_MODE_SUMMARY = 4,
      // The hearing-aid fitting modes HlSplConversion (484) hands to the HL/SPL converter
      Linear = 32768,
      Nonlinear = 32769,
      // The REM legend lines' (495) fitting mode of a curve measured without one
      [Browsable(false)] NoFittingApplied = None,
      // The Pmm reporting configuration (350) maps these to the Pmm modes of the same
      // names; no counterpart here
      Spl = 49152,
      HearingLossHl = 49153,
      // the manual target rule (491) converts a received target to the chosen coupler in coupler mode
      MeasurementToTarget = Coupler,
      // The free-style panel (497) offers routing in a RIC fitting mode (no counterpart)
      [Browsable(false)] RIC = 32770,
      // Names the IMC command handler (486) uses
      CouplerMeasurement = Coupler,
      // Names the IMC2 command handler (487) uses
      SpeakerToRealEar = RealEar,
      SpeakerToCoupler = Coupler,
      // The REM graph's (494) names (no counterpart)
      OpenRem = 49664,
      Aided = 49665,
      AidedThreshold = 49666,
      Insertions = 49667,
      // The REM print objects' (498) name of the coupler fitting
      Couplerfitting = Coupler,
      // The REM service interface's (489) names: in-situ is the real ear, the hit box the
      // coupler; the other modes of that version have no counterpart (new values)
      InSitu = RealEar,
      HitBox = Coupler,
      UnaidedFunctionalGain = 53248,
      Adult = 53249,
      Initial = 53250,
      MonauralLeft = 53251,
      Phonak = 53252,
      WithTargets = 53253,
      // The PMM external reporting data's (351) names: the real-ear and the acoustic (coupler) fitting
      Real = RealEar,
      Acoustic = Coupler,
      // The REM process's (500) names: coupler and eardrum (real-ear) fitting, automatic;
      // the other modes its views toggle between have no counterpart (new values)
      CouplerFitting = Coupler,
      EardrumFitting = RealEar,
      Auto = Automatic,
      Manual = 57344,
      Individual = 57345,
      Combined = 57346,
      Custom = 57347,
      MidFitting = 57348,
      FittingMode_0_2 = 57349,
      BinauralMeasurement = 57350,
      RealEarUnaided = 57351,
      // The RECD player's (500) mode of its DSL buttons (no counterpart)
      DSL = 57352,
    }

    public enum FrequencyWeighting
    {
      None,
      A_Weighting,
      // The names the Pmm reporting configuration (350) parses: Linear, the
      // unweighted level; Octave has no counterpart
      Linear = None,
      Octave = 49152,
      // The REM graph's (494) name
      A = A_Weighting,
    }


    /// <summary>
    /// Specifies a GenericEventHandler.
    /// </summary>
    public delegate void GenericEventHandler<T>(object sender, EventArgs<T> e);

    /// <summary>
    /// Kinds of curve a graph can draw.
    /// </summary>
    public enum GraphCurveType
    {
      Average,
      Delta,
      OnTarget,
      Recd,
      // The REM print objects' (498) names: the RECD curve and the response (the measured curve)
      RECD = Recd,
      Response = Average,
    }

    /// <summary>
    /// Determines where some graph data is to be placed (if >1 data in same graph) i.e. left or right.
    /// </summary>
    public enum GraphLocation
    {
      Higher,
      Lower,
      // The REM process's names of the primary graphs' two places, by modality: the
      // default place (REAR separated, free style left, noise reduction graph A) and the other
      // (REAR overlays, free style right, noise reduction binaural)
      Separated = Higher,
      Left = Higher,
      GraphA = Higher,
      Overlays = Lower,
      Right = Lower,
      GraphBinaural = Lower
    }

    /// <summary>
    /// Spefies a IntEventHandler.
    /// </summary>
    public delegate void IntEventHandler(object sender, IntEventArgs e);

    /// <summary>
    /// Spefies a LegendShowCurveChangedEventHandler.
    /// </summary>
    public delegate void LegendShowCurveChangedEventHandler<T>(object sender, LegendCurveSelectionEventArgs<T> e);

    /// <summary>
    /// Enum for configuration information.
    /// Ucl = Maximum Sound Pressure Level at Threshold of Discomfort
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum MaxSplAtTm
    {
      /// <summary>
      /// Offsets of the maximum output from Ucl, judging by the names: UclMore5 is Ucl+5, and
      /// UclLess5 to UclLess15 lie 5 to 15 below it.
      /// </summary>
      Off,
      UclMore5,
      Ucl,
      UclLess5,
      UclLess10,
      UclLess15,
      // names the REM configuration (477) uses
      Accurate,
      // The REM device manager's (481) names: no normalising is Off; the others are the
      // offsets from Ucl its limit takes (+5, 0, -5, -10, -15 dB)
      NoNormalizing = Off,
      Foreign1 = UclLess5,
      Foreign2 = Ucl,
      Foreign3 = UclMore5,
      Tip2 = UclLess15,
      Tip3 = UclLess10,
      // The REM service interface's (489) names (no counterpart)
      MinusOne = 53248,
    }

    public enum MeasurementDevice
    {
      Unknown,
      FreeFit,
      HitBox,
      // The REM device manager's (481) names: no device is Unknown; FreeFitRECD selects
      // the HIT-Box device control (the RECD coupler measurement); the chirp calibration's own
      // device has no counterpart
      NoDevice = Unknown,
      FreeFitRECD = HitBox,
      Chirp = 32768,
      // The speech-link panel's (497) name of the REM (FreeFit) device
      Rem = FreeFit,
      // Names the IMC command handler (486) uses (its coupler device is the HIT-Box)
      RealEar = FreeFit,
      DskBinaural = HitBox,
      // The REM process's (500) name of the REM (FreeFit) device whose configuration it checks
      Sprint = FreeFit
    }

    /// <summary>
    /// Delegate for a callback to subscribe to ear selection changes
    /// </summary>
    public delegate void MeasurementEarSelectionChanged(EarStates newValue, EarStates oldValue);

    /// <summary>
    /// Members are serialized to XML by name, so renaming one breaks existing saved data.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    public enum MeasurementState
    {
      Inactive,
      Measurement,
      OpenRem,
      SpeakerCalibration,
      ProbeTubeCalibration,
      RoomCalibration,
      // Names the IMC command handler (486) uses
      Idle = Inactive,
      Playing = Measurement,
      DeviceAdjustment = ProbeTubeCalibration,
      // The REM service interface's (489) names of measuring and not measuring
      Measuring = Measurement,
      NotMeasuring = Inactive,
      NotRunning = Inactive,
      // The REM process's (500) played-data and played-recording states (no counterpart)
      DataPlayed = 57344,
      RecordingPlayed = 57345
    }

    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    public enum OcclusionMeasurementState
    {
      Off,
      Running,
      TooSoft,
      TooLoud,
      TooShort,
      NoSpeech,
      Finished,
      Disconnected,
      // The occlusion-effect measurement's (481) states: voice in range is Running,
      // too soft/loud voice, silence (ambient only) is NoSpeech, 2 s of voice ends it; a pause
      // after voice has no counterpart
      Measure = Running,
      Soft = TooSoft,
      Loud = TooLoud,
      Ambient = NoSpeech,
      Terminate = Finished,
      Paused = 32768
    }

    public enum Overlays
    {
      UnusableArea,
      Severity,
      SpeechBanana,
      Customized,
      SpeechLetters,
      Pictures,
      TargetCurve,
      TargetCurveSymbol,
      TargetAidedAudiogram,
      PeakCurve,
      ReferenceCurve,
      ReferencedAudiogram,
      UsedReug,
      MeasuredReorReog,
      MeasuredReurReug,
      Percentile,
      FittingRulePredictedRecd,
      CustomAverageRecd,
      CouplerResponse,
      CouplerResponseFromMs,
      CompressionRatio,
      Tinnitus,
      // names the REM configuration (477) uses: its fitting-rule predicted and custom average
      // RECD, and the unusable (unheard) area
      Recorded = 32768,
      AverageRecd = FittingRulePredictedRecd,
      EnteredRecd = CustomAverageRecd,
      PersonalSpeechBanana = 32771,
      UnheardArea = UnusableArea,
      // The names the REM graph (494) keys its overlays by; PureToneTable is the pure-tone audiogram it shows (the referenced audiogram)
      AudiogramReference = ReferencedAudiogram,
      MeasuredCouplerResponse = CouplerResponse,
      MeasuredREORREOG = MeasuredReorReog,
      MeasuredREURREUG = MeasuredReurReug,
      Peak = PeakCurve,
      Reference = ReferenceCurve,
      SpeechLetter = SpeechLetters,
      Target = TargetCurve,
      TargetSymbol = TargetCurveSymbol,
      UsedREUG = UsedReug,
      PureToneTable = ReferencedAudiogram,
      // The REM print objects' (498) name
      MeasuredUnaided = MeasuredReurReug,
    }

    public delegate void PlatformUpdateMeasurementEar();

    /// <summary>
    /// The names combine a coupler type with a tip or mold coupling.
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum RecdType
    {
      Ha1Tip,
      Ha2Tip,
      Ha1Mold,
      Ha2Mold
    }

    public delegate void RemConnectionStateEventHandler(MeasurementDevice measurementDevice, BriteMex.Plugin.Shared.Vsm.Types.ConnectionState connectionState);

    public enum RunningMode
    {
      NotInitialized,
      Normal,
      SLM,
      // The REM service interface's (489) names: the sound level meter is SLM; engineer,
      // reverse REM SPL and audiometry modes have no counterpart (new values)
      SoundLevelMeter = SLM,
      Engineer = 53248,
      ReverseRemSpl = 53249,
      Audiometry = 53250
    }

    /// <summary>
    /// Delegate used for displaying dialogs after the file is opened: can be VSM message dialogs or an SLM measurement instruction dialog etc.
    /// </summary>
    public delegate DialogResult ShowWarningDialogDelegate(ErrorCode errorCode, string warningText, MessageBoxButtons buttons);

    public enum SlmStatus
    {
      FreeFitNotSelected,
      Idle,
      MeasurementInitated,
      MeasurementRunning,
      // The REM service interface's (489) names of a running and a stopped level meter
      StillRunning = MeasurementRunning,
      Stopped = Idle
    }

    /// <summary>
    /// Enum for output level dependent stimulus corrections.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    [TypeConverter(typeof(StimulusCorrectionTypeConverter))]
    public enum StimulusCorrection
    {
      Not_Applicable,
      HeadSurface,
      UndisturbedField,
      [Browsable(false)] Unspecified = Not_Applicable, // the REM storage's (479) default
      // names the REM configuration (477) uses: the ear (head surface) level
      Ear = HeadSurface,
      // Names the IMC command handler (486) uses
      Off = Not_Applicable,
      // The REM Noah converters' (075) names
      Unknown = Not_Applicable,
      EarLevel = HeadSurface,
      FreeField = UndisturbedField,
      // The IMC command handler's (486) correction for a speech-shaped noise stimulus (no counterpart)
      SpeechShapedNoise = 40961,
      // The REM service interface's (489) names (no counterpart)
      P2S = 53248,
    }

    /// <summary>
    /// Delegate for stimulus level.
    /// </summary>
    public delegate void StimulusLevelEventHandler(int newLevel_dB);

    /// <summary>
    /// Spefies a StringEventHandler.
    /// </summary>
    public delegate void StringEventHandler(object sender, StringEventArgs e);

    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum TestModality
    {
      NotRem,
      Reur,
      Reor,
      Rear,
      FreeStyle,
      NoiseReduction,
      Recd,
      // the names the REM storage (479 Helpers.TM2Test) maps onto its test types
      [Browsable(false)] Unaided = Reur,
      [Browsable(false)] Occluded = Reor,
      [Browsable(false)] Aided = Rear,
      [Browsable(false)] HIFeatNR = NoiseReduction,
      [Browsable(false)] RECD = Recd,
      // Names the REM device manager (481) compares with: free style, and the OAE
      // modalities of another version (no counterpart here)
      [Browsable(false)] Free = FreeStyle,
      [Browsable(false)] Dp = 32768,
      [Browsable(false)] DpToae = 32769,
      [Browsable(false)] ToaeWithCalibration = 32770,
      // Names the IMC command handler (486) uses: REIR, the REAR screen's curves (aided and
      // insertion gain, SPL, MPO); audiometry, tympanometry and insertion have no counterpart
      None = NotRem,
      Audiometry = 40960,
      Tympanometry = 40961,
      Insertion = 40962,
      ReIR = Rear,
      // The aided-fitting and RECD modalities the REM legend and graph (494) name; Telecoil, Phone and REUG_AO have no counterpart
      [Browsable(false)] REMAidFit = Rear,
      [Browsable(false)] REMRecHP = Recd,
      [Browsable(false)] Telecoil = 49152,
      [Browsable(false)] Phone = 49153,
      [Browsable(false)] REUG_AO = 49154,
      // The REM print objects' (498) names (no counterpart)
      [Browsable(false)] AirConduction = 49155,
      [Browsable(false)] verificationRecd = 49156,
      [Browsable(false)] verificationReag = 49157,
      [Browsable(false)] ScalingProcedure = 49158,
      // The REM service interface's (489) names: the REM (aided, with targets) modality, the
      // REUR/REAR/REUG ones and air conduction; the other audiogram, calibration and other-version
      // modalities have no counterpart (new values)
      [Browsable(false)] Rem = Rear,
      [Browsable(false)] REUR = Reur,
      [Browsable(false)] REAR = Rear,
      [Browsable(false)] Reug = Reur,
      [Browsable(false)] AC = AirConduction,
      [Browsable(false)] BoneConduction = 53248,
      [Browsable(false)] Tones = 53249,
      [Browsable(false)] Speech = 53250,
      [Browsable(false)] Noise = 53251,
      [Browsable(false)] TubeCalibration = 53252,
      [Browsable(false)] Verification = 53253,
      [Browsable(false)] TargetMeasurement = 53254,
      [Browsable(false)] ProbeGain = 53255,
      [Browsable(false)] REAG = 53256,
      [Browsable(false)] REIG = 53257,
      [Browsable(false)] MPO = 53258,
      [Browsable(false)] MPO_HF = 53259,
      [Browsable(false)] Occlusion = 53260,
      [Browsable(false)] COMPRESSION_RATIO = 53261,
      [Browsable(false)] ConnectChooseObb = 53262,
      [Browsable(false)] FreeStimulus = 53263,
      [Browsable(false)] LiveScan = 53264,
      [Browsable(false)] MOLDgain = 53265,
      [Browsable(false)] VC = 53266,
      [Browsable(false)] TrueCurveNoise = 53267,
      [Browsable(false)] TrueCurveQuickSIN = 53268,
      [Browsable(false)] TrueCurveSpeech = 53269,
      [Browsable(false)] TrueCurveWarble = 53270,
      [Browsable(false)] TrueCurveWordRecognition = 53271,
      // The on-top window's modality list (493): its default free-field modality is the free style;
      // the designer's, target and lost-patient modalities have no counterpart (new values)
      [Browsable(false)] FreeField = FreeStyle,
      [Browsable(false)] Produce = 53760,
      [Browsable(false)] OffsetTarget = 53761,
      [Browsable(false)] DirectRecdTarget = 53762,
      [Browsable(false)] LostPatient = 53763,
      // The REM process's (500) names: its noise-reduction modality; the delta and
      // true-LE-profile modalities have no counterpart (new values)
      [Browsable(false)] RE_NoiseReduction = NoiseReduction,
      [Browsable(false)] Delta = 57344,
      [Browsable(false)] TrueLEProfile = 57345,
    }

    /// <summary>
    /// Spefies a TestModalityEventHandler.
    /// </summary>
    public delegate void TestModalityEventHandler(object sender, TestModalityEventArgs e);

    /// <summary>
    /// Specifies a ViewUserCommentChanged.
    /// </summary>
    public delegate void UserCommentChangedEventHandler<T>(object sender, UserCommentEventArgs<T> e);

    /// <summary>
    /// View modes.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ViewMode
    {
      Response,
      Gain,
      Reig,
      Paa,
      // names the REM configuration (477) uses
      Default,
      OverrideDelta,
      SplSPL,
      withChessboard,
      // names the REM configuration (477) uses
      Lines = 32768,
      Curves = 32769,
      // Names the IMC command handler (486) uses: the insertion (compensated REIR) gain, the
      // (uncompensated) gain and the response (SPL) view
      Compensated = Reig,
      Unchanged = Response,
      Uncompensated = Gain,
      // The REM graph's (494) names: InSitu and functional are the response (SPL/HL) view, aidedProfile the gain view; the others have no counterpart
      InSitu = Response,
      DualGraphMode = 49152,
      Spl = 49153,
      Hl = 49154,
      Ins = 49155,
      Flat = 49156,
      Comfort = 49157,
      Threshold = 49158,
      threshold = 49159,
      functional = Response,
      aidedProfile = Gain,
      spl90 = 49162,
      Rx0 = 49163,
      Rx2 = 49164,
      Sim303 = 49165,
      AudiogramForm = 49166,
      AudiometricData = 49167,
      Fitting = 49168,
      InputLevel = 49169,
      OutputLevel = 49170,
      ListeningLevel = 49171,
      Measurement = 49172,
      PureToneChart = 49173,
      ABA_Wide = 49174,
      ABA_Narrow = 49175,
      WB_CF_SPL = 49176,
      WB_CF_HTL = 49177,
      // The REM print objects' (498) name of the standard view
      UseStandardView = Default,
      // The REM process's (500) names of the response, gain, insertion-gain (REIG) and
      // predicted-aided-audiogram views
      ModeResponse = Response,
      ModeGain = Gain,
      InsertionGain = Reig,
      PAA = Paa,
      PredictedAidedAudiogram = Paa,
      // The REM process's view of the processed signal (no counterpart), and its names of the
      // PAA view (REAR's PAA menu; audiogram overlays, no measured REUR/REUG), the insertion-gain view
      // (REAR/free-style/noise-reduction REIG menus) and REOR's occluded gain
      Processed = 53248,
      ModeLorentzError = Paa,
      ModeReurReug = Reig,
      ResponseIndependantGain = Reig,
      ORIG = Reig,
      Rog = Gain,
    }

    /// <summary>
    /// Enum for new view ranges.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    public enum ViewRange
    {
      /// <summary>
      /// New ranges can be added anywhere in this enum, because the supported lists and the
      /// converters refer to members by name and not by position.
      /// </summary>
      Automatic,
      dB_m30_60,
      dB_m20_70,
      dB_m10_80,
      dB_m10_120,
      dB_0_90,
      dB_0_140,
      dB_10_100,
      dB_20_110,
      dB_30_90,
      dB_30_120,
      dB_40_130,
      dB_50_140,
      dB_60_150,
      // names the REM configuration (477) uses for its default ranges, the defaults the REM report
      // settings (352) give: SPL 0 to 140 dB, HL -10 to 120 dB, gain automatic
      large = dB_0_140,
      medium = dB_m10_120,
      zero = Automatic,
      // names the REM configuration (477) uses
      SPLRange0to120 = 32768,

      // The names the Pmm reporting configuration (350) parses, each to the dB
      // limits of the range of the same limits here (Real: the automatic range)
      Real = Automatic,
      NminusFiveToSixtyDb = dB_m30_60,
      NminusTwentyToSeventyDb = dB_m20_70,
      NminusTenToEightyDb = dB_m10_80,
      NminusTenToHundredTwentyDb = dB_m10_120,
      ZeroToNinetyDb = dB_0_90,
      ZeroToHundredFortyDb = dB_0_140,
      TenToHundredDb = dB_10_100,
      TwentyToHundredTenDb = dB_20_110,
      ThirtyToNinetyDb = dB_30_90,
      ThirtyToHundredTwentyDb = dB_30_120,
      FortyToHundredThirtyDb = dB_40_130,
      FiftyToHundredFortyDb = dB_50_140,
      SixtyToHundredFiftyDb = dB_60_150,
      // The view ranges of the REM graph (494 ViewRanges), by their limits in cB
      AutoRange = Automatic,
      Spl_0_to_1400 = dB_0_140,
      Spl_0_to_900 = dB_0_90,
      Spl_100_to_1000 = dB_10_100,
      Spl_200_to_1100 = dB_20_110,
      Spl_300_to_1000 = dB_30_90,
      Spl_300_to_1200 = dB_30_120,
      Spl_400_to_1300 = dB_40_130,
      Spl_500_to_1400 = dB_50_140,
      Spl_600_to_1500 = dB_60_150,
      HL_neg100_to_800 = dB_m10_80,
      HL_neg200_to_700 = dB_m20_70,
      HL_neg300_to_800 = dB_m30_60,
      HL_0_to_400 = dB_m10_120,
    }

    public delegate void ViewEarSelectionChanged(TestModality testModality, EarStates newValue, EarStates oldValue);

    /// <summary>
    /// Spefies a WarningEventHandler.
    /// </summary>
    public delegate void WarningEventHandler(object sender, WarningEventArgs e);

    /// <summary>
    /// Lazily built lookups between TestModality and the type name of each modality's plug-in.
    /// NotRem has no entry, so indexing with it throws KeyNotFoundException. The lazy creation is
    /// not locked, so concurrent first calls may each build a dictionary.
    /// </summary>
    public class TM_Types
    {
      private static Dictionary<TestModality, string> tmTypeNamesShort;

      public static Dictionary<TestModality, string> TmTypeNamesShort
      {
        get
        {
          if (TM_Types.tmTypeNamesShort == null)
          {
            // Full type names without the assembly part, for example
            // "BriteMex.Plugin.Rem.Reur".
            TM_Types.tmTypeNamesShort = new Dictionary<TestModality, string>
                                          {
                                            { TestModality.Recd, "BriteMex.Plugin.Rem.Recd" },
                                            { TestModality.Reur, "BriteMex.Plugin.Rem.Reur" },
                                            { TestModality.Reor, "BriteMex.Plugin.Rem.Reor" },
                                            { TestModality.Rear, "BriteMex.Plugin.Rem.Rear" },
                                            { TestModality.NoiseReduction, "BriteMex.Plugin.Rem.NoiseReduction" },
                                            { TestModality.FreeStyle, "BriteMex.Plugin.Rem.FreeStyle" },
                                          };
          }
          return TM_Types.tmTypeNamesShort;
        }
      }

      private static Dictionary<TestModality, string> tmTypeNames;

      public static Dictionary<TestModality, string> TmTypeNames
      {
        get
        {
          if (TM_Types.tmTypeNames == null)
          {
            // Adds the assembly name so that Type.GetType can resolve the type from outside the
            // calling assembly (the plug-in's, 476). Example: "BriteMex.Plugin.Rem.Reur,
            // BriteMex.Plugin.Rem.TestModalities".
            TM_Types.tmTypeNames = new Dictionary<TestModality, string>
                                     {
                                       { TestModality.Recd, TM_Types.TmTypeNamesShort[TestModality.Recd] + ", BriteMex.Plugin.Rem.TestModalities" },
                                       { TestModality.Reur, TM_Types.TmTypeNamesShort[TestModality.Reur] + ", BriteMex.Plugin.Rem.TestModalities" },
                                       { TestModality.Reor, TM_Types.TmTypeNamesShort[TestModality.Reor] + ", BriteMex.Plugin.Rem.TestModalities" },
                                       { TestModality.Rear, TM_Types.TmTypeNamesShort[TestModality.Rear] + ", BriteMex.Plugin.Rem.TestModalities" },
                                       { TestModality.NoiseReduction, TM_Types.TmTypeNamesShort[TestModality.NoiseReduction] + ", BriteMex.Plugin.Rem.TestModalities" },
                                       { TestModality.FreeStyle, TM_Types.TmTypeNamesShort[TestModality.FreeStyle] + ", BriteMex.Plugin.Rem.TestModalities" }
            };
          }
          return TM_Types.tmTypeNames;
        }
      }

      private static Dictionary<string, TestModality> tmFriendlyNames;

      public static Dictionary<string, TestModality> TmFriendlyNames
      {
        get
        {
          if (TM_Types.tmFriendlyNames == null)
          {
            // Reverse lookup from a display text to its modality. It is built by loading each
            // plug-in type, so the first access needs every listed type to be loadable, and two
            // modalities sharing one text would throw while the dictionary is built.
            TM_Types.tmFriendlyNames = new Dictionary<string, TestModality>
                                         {
                                           { TM_Types.GetTmFriendlyName(TM_Types.TmTypeNames[TestModality.Recd]), TestModality.Recd },
                                           { TM_Types.GetTmFriendlyName(TM_Types.TmTypeNames[TestModality.Reur]), TestModality.Reur },
                                           { TM_Types.GetTmFriendlyName(TM_Types.TmTypeNames[TestModality.Reor]), TestModality.Reor },
                                           { TM_Types.GetTmFriendlyName(TM_Types.TmTypeNames[TestModality.Rear]), TestModality.Rear },
                                           { TM_Types.GetTmFriendlyName(TM_Types.TmTypeNames[TestModality.NoiseReduction]), TestModality.NoiseReduction },
                                           { TM_Types.GetTmFriendlyName(TM_Types.TmTypeNames[TestModality.FreeStyle]), TestModality.FreeStyle }
            };
          }
          return TM_Types.tmFriendlyNames;
        }
      }

      /// <summary>
      /// Reads the Text of the first PluginMetaAttribute declared on the type. It throws when the
      /// type cannot be resolved or carries no such attribute.
      /// </summary>
      public static string GetTmFriendlyName(string tmType)
      {
        var attributes = Type.GetType(tmType).GetCustomAttributes(typeof(PluginMetaAttribute), false);
        return ((PluginMetaAttribute)attributes[0]).Text;
      }

      public static string GetTmFriendlyName(TestModality testModality)
      {
        return TM_Types.GetTmFriendlyName(TM_Types.TmTypeNames[testModality]);
      }
    }
  }
}
