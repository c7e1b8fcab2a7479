using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    // The view models of the immittance tests as the plug-in's test modalities resolve them; the
    // view shown for each is picked by its DataTemplate, so the modalities call no members. Each is
    // made anew where it is resolved (IDependency, as their contract classes and implementations
    // declare: the container registers a class only for an interface that names its lifetime).

    public interface IReflexThresholdVM : IDependency { }

    public interface IReflexThresholdControlPanelVM : IDependency { }

    public interface IDecayVM : IDependency { }

    public interface IMonitorVM : IDependency { }

    public interface IMonitorControlPanelVM : IDependency { }

    public interface IETFPVM : IDependency { }

    public interface IETFPControlPanelVM : IDependency { }

    public interface IWidebandVM : IDependency { }

    public interface IWidebandControlPanelVM : IDependency { }

    // The view models of the other test modalities of 456 (imm458).
    public interface ILatencyVm : IDependency { }

    public interface ILatencyControlPanelVm : IDependency { }

    public interface IManualTympVm : IDependency { }

    public interface IManualTympControlPanelVm : IDependency { }

    public interface IReflexDecayControlPanelVm : IDependency { }

    public interface ITympCompareVm : IDependency { }

    /// <summary>The immittance menu; its implementation is a WPF Menu.</summary>
    public interface IImmittanceMenu : IDependency { }
}

namespace IxbeVel.Immittance.Presentation.Interface.TympScreening
{
    public interface ITympScreeningVm : IDependency { }

    public interface ITympScreeningControlPanelVm : IDependency { }
}
