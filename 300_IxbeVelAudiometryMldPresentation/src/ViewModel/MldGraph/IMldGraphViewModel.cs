/*
 * Defines what the MLD graph view reads from its view model: a per-instance id, the x-axis range,
 * the fitted graph size, the major and minor tick collections and the series layers. The inherited
 * interfaces add report design-mode handling and show-only-if-content handling.
 */
using NorsaVel.GraphLibrary;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.ObjectModel;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph
{
    public interface IMldGraphViewModel : IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IDependency
    {
        Guid InstanceId { get; }
        int CartesianAxis { get; }
        double XAxisMin { get; }
        double XAxisMax { get; }
        double GraphHeight { get; }
        double GraphWidth { get; }
        ObservableCollection<DynamicTick> XAxisMajorTicks { get; }
        ObservableCollection<DynamicTick> XAxisMinorTicks { get; }
        ObservableCollection<IGraphLayer> Series { get; }
    }
}
