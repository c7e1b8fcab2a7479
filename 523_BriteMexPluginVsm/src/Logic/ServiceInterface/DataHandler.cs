using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Utility;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Plugin.Vsm.Data.StateStore;


namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
  /// <summary>
  /// The DataHandler handles all the VSM patient specific data. It functions as a repository class that communicated with the database.
  /// </summary>
  public class DataHandler : BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.DataHandler, BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.IDataHandler
  {
    #region declarations

    //  ModuleId -> modulename +  random number
    private const int ModuleId = 9651;
    private VsmData vsmData;
    private BriteMex.Plugin.Vsm.Data.StateStore.AudiogramData audiogramData;
    #endregion

    #region properties

    // De Vsm AudiogramData is een andere dan die uit de Shared ivm toevoeging van meer methods.
    protected override void CreateAudiogramData() {
      // Builds the Vsm-specific AudiogramData, which the casts in AudiogramData and
      // MyAudiogramData rely on; if the base class built a different type those casts would throw
      // InvalidCastException.
      audiogramData = new BriteMex.Plugin.Vsm.Data.StateStore.AudiogramData(this.readOnlyConfiguration.InstrumentSimulatorSetup);
    }

    protected override BriteMex.Plugin.Shared.Vsm.Data.StateStore.AudiogramData LocalAudiogramData {
      get {
        return this.audiogramData;
      }
    }
    
    #endregion

    #region constructors

    /// <summary>
    ///	The constructor. It takes an instance that implements the IReadOnlySettings for its dependancy on settings. This values for
    ///	archive settings etc are needed by the server itself, so they can only be retrieved in the constructor. So when using this handler,
    ///	a change in settings will not result in any changes in the handler.
    /// </summary>
    /// <param name="readOnlyConfiguration">an instance that implements the IReadOnlyConfiguration interface</param>
    public DataHandler(IReadOnlyConfiguration readOnlyConfiguration) : base(readOnlyConfiguration)
		{
		}
    #endregion

    #region helper methods

    /// <summary>
    /// This method formats the noah description with the format string from the resource file that can be 
    /// edited using the stringtable editor. The description is formatted like:<br>
    /// '%ProductName: %DataTypeDescription %CustomString' eg.: 'Touch: In wearing audiogram after adapting OpenSolo'
    /// </summary>
    /// <param name="dataType">The DataType that identifies the type (eg. audiogram)</param>
    /// <param name="ear">Ear state</param>
    /// <param name="customstring">Custom description string</param>
    /// <returns></returns>
    private static string FormatNoahDescription(DataType dataType, EarStates ear, string customstring) {
      // Every string comes from the resource manager, so a missing key yields null and
      // string.Format inserts an empty text in its place.
      string productname = OdsResourceManager.Instance.GetString("strProductName");

      string datatypedescription;
      // Data types not listed here share the unknown-type text instead of failing.
      switch (dataType) {
        case DataType.OtherMeasurementRight:
          datatypedescription = OdsResourceManager.Instance.GetString("strOtherMeasurementRight");
          break;
        case DataType.OtherMeasurementLeft:
          datatypedescription = OdsResourceManager.Instance.GetString("strOtherMeasurementLeft");
          break;
        case DataType.Audiogram:
          datatypedescription = OdsResourceManager.Instance.GetString("strAudiogramDataType");
          break;
        default:
          datatypedescription = OdsResourceManager.Instance.GetString("strUnknownDataType");
          break;
      }

      // The format string takes the product name as {0}, the data type text as {1} and the custom
      // string as {2}; the ear argument is not used.
      return string.Format(BriteMex.OdsResourceManager.Instance.GetString("strNOAHDescriptionFormatString"), productname, datatypedescription, customstring);
    }
    #endregion

    #region public methods

    /// <summary>
    /// The audiogram storage object.
    /// </summary>
    public BriteMex.Plugin.Vsm.Data.StateStore.IAudiogramData AudiogramData {
      get {
        // Casts to the Vsm interface; valid only while CreateAudiogramData has stored the Vsm
        // AudiogramData.
        return (BriteMex.Plugin.Vsm.Data.StateStore.IAudiogramData)this.BaseAudiogramData;
      }
    }

    /// <summary>
    /// Returns the AudiogramData as MyAudiogramData.
    /// </summary>
    private BriteMex.Plugin.Vsm.Data.StateStore.AudiogramData MyAudiogramData {
      get {
        return (BriteMex.Plugin.Vsm.Data.StateStore.AudiogramData)this.BaseAudiogramData;
      }
    }

    /// <summary>
    /// Register an audiogram curve. See documentation of AudiogramData for intended use.
    /// </summary>
    /// <param name="testModality"></param>
    /// <param name="ear"></param>
    /// <param name="frequency"></param>
    /// <param name="level"></param>
    /// <param name="auxiliaryObject"></param>
    internal void ChangeAudiogramCurve(TestModality testModality, EarStates ear, AudiogramCurveType curveType, int frequency, int level, object auxiliaryObject, AudiogramCurveOperation operation) {
      // Only forwards the call; the rules for the curve change are kept by AudiogramData.
      this.MyAudiogramData.ChangeAudiogramCurve(testModality, ear, curveType, frequency, level, auxiliaryObject, operation);
    }

    /// <summary>
    /// Reload the HIS SPL harmonization curve.
    /// </summary>
    internal void ReloadHisCurve() {
      this.MyAudiogramData.ReloadHisCurve();
    }

    /// <summary>
    /// Reload the HLS SPL harmonization curve.
    /// </summary>
    internal void ReloadHlsCurve() {
      this.MyAudiogramData.ReloadHlsCurve();
    }
    
    #endregion // public methods
  }
}
