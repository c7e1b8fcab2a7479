/*
 * Implements IContainerElement explicitly, with every member returning its type's default value.
 * The id is default(ReportElementId), and every double, including position, edges, sizes and
 * angle, is 0. The margin is a default Thickness with all four sides at 0. The class is abstract
 * and internal. Its members are reachable only through an IContainerElement reference, because
 * they are explicit interface implementations.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    internal abstract class IContainerElementContract : IContainerElement
    {
        ReportElementId IContainerElement.ElementId
        {
            get { return default(ReportElementId); }
        }

        double IContainerElement.X
        {
            get { return default(double); }
        }

        double IContainerElement.Y
        {
            get { return default(double); }
        }

        double IContainerElement.Top
        {
            get { return default(double); }
        }

        double IContainerElement.Left
        {
            get { return default(double); }
        }

        double IContainerElement.Right
        {
            get { return default(double); }
        }

        double IContainerElement.Bottom
        {
            get { return default(double); }
        }

        double IContainerElement.ActualWidth
        {
            get { return default(double); }
        }

        double IContainerElement.ActualHeight
        {
            get { return default(double); }
        }

        double IContainerElement.Width
        {
            get { return default(double); }
        }

        double IContainerElement.Height
        {
            get { return default(double); }
        }

        System.Windows.Thickness IContainerElement.Margin
        {
            get { return default(System.Windows.Thickness); }
        }

        double IContainerElement.Angle
        {
            get { return default(double); }
        }
    }
}
