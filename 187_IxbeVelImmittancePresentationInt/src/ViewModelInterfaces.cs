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

    /// <summary>The immittance menu; its implementation is a WPF Menu.</summary>
    public interface IImmittanceMenu { }
}

namespace IxbeVel.Immittance.Presentation.Interface.TympScreening
{
    public interface ITympScreeningVm { }

    public interface ITympScreeningControlPanelVm { }
}
