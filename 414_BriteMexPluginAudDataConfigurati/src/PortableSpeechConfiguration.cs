/*
 * Portable speech settings: left and right channel calibrations, free-field output, RETSPL
 * standard, patient orientation and a stimulus lock. Only the LockStimulusToChannel1 setter raises
 * OptionsChanged, with SetPortableSpeechLockStimulusToChannel1 as the argument. The other
 * properties change silently.
 */
namespace BriteMex.Plugin.Aud.Data.Configuration;

public class PortableSpeechConfiguration : IPortableSpeechConfiguration
{
    public PortableSpeechConfiguration()
    {
        ChannelLeftCalibration = new ChannelCalibration();
        ChannelRightCalibration = new ChannelCalibration();
    }

    public event System.EventHandler OptionsChanged;

    private void OnOptionsChanged(object sender, System.EventArgs e)
    {
        if (OptionsChanged != null)
            OptionsChanged(sender, e);
    }

    /// <summary>
    /// Copies every setting from another instance. The lock is written to its backing field, so
    /// Initialize itself raises no OptionsChanged.
    /// </summary>
    public void Initialize(PortableSpeechConfiguration initialObject)
    {
        ChannelLeftCalibration = initialObject.ChannelLeftCalibration;
        ChannelRightCalibration = initialObject.ChannelRightCalibration;
        FreeFieldOutputSelection = initialObject.FreeFieldOutputSelection;
        RetSplStandard = initialObject.RetSplStandard;
        PatientOrientation = initialObject.PatientOrientation;
        _lockStimulusToChannel1 = initialObject.LockStimulusToChannel1;
    }

    public ChannelCalibration ChannelLeftCalibration { get; set; }
    public ChannelCalibration ChannelRightCalibration { get; set; }
    public FreeFieldOutputSelection FreeFieldOutputSelection { get; set; }
    public RetSplStandard RetSplStandard { get; set; }
    public PatientOrientation PatientOrientation { get; set; }

    private const bool _lockStimulusToChannel1Default = false;
    private bool _lockStimulusToChannel1;

    public bool LockStimulusToChannel1
    {
        get => _lockStimulusToChannel1;
        set
        {
            _lockStimulusToChannel1 = value;
            // Raised on every assignment, even when the value is unchanged.
            OnOptionsChanged(this, new BriteMex.Plugin.EventArgs<ConfigNotificationID>(ConfigNotificationID.SetPortableSpeechLockStimulusToChannel1));
        }
    }
}
