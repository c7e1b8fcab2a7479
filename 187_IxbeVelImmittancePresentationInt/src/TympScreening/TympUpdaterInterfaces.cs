namespace IxbeVel.Immittance.Presentation.Interface.TympScreening
{
    // The tymp graph and result table updater of each measurement screen: each screen
    // resolves its own, with the members of the base interfaces.

    public interface ITympScreeningTympGraphUpdater : ITympGraphUpdaterBase { }

    public interface IDecayTympGraphUpdater : ITympGraphUpdaterBase { }

    public interface ILatencyTympGraphUpdater : ITympGraphUpdaterBase { }

    public interface IThresholdTympGraphUpdater : ITympGraphUpdaterBase { }

    public interface IManualTympGraphUpdater : ITympGraphUpdaterBase { }

    public interface IYMonitorTympGraphUpdater : ITympGraphUpdaterBase { }

    public interface ITympScreeningResultTableUpdater : ITympResultTableUpdaterBase { }

    public interface IManualTympResultTableUpdater : ITympResultTableUpdaterBase { }
}
