namespace IxbeVel.Immittance.Presentation.Interface
{
    // The view models of the immittance tests as the plug-in's test modalities resolve them; the
    // view shown for each is picked by its DataTemplate, so the modalities call no members.

    public interface IReflexThresholdVM { }

    public interface IReflexThresholdControlPanelVM { }

    public interface IDecayVM { }

    public interface IMonitorVM { }

    public interface IMonitorControlPanelVM { }

    public interface IETFPVM { }

    public interface IETFPControlPanelVM { }

    public interface IWidebandVM { }

    public interface IWidebandControlPanelVM { }

    // The view models of the other test modalities of 456 (imm458).
    public interface ILatencyVm { }

    public interface ILatencyControlPanelVm { }

    public interface IManualTympVm { }

    public interface IManualTympControlPanelVm { }

    public interface IReflexDecayControlPanelVm { }

    public interface ITympCompareVm { }

    /// <summary>The immittance menu; its implementation is a WPF Menu.</summary>
    public interface IImmittanceMenu { }
}

namespace IxbeVel.Immittance.Presentation.Interface.TympScreening
{
    public interface ITympScreeningVm { }

    public interface ITympScreeningControlPanelVm { }
}
