/*
 * Immutable record of one child placed inside a group: its X and Y position, its size, its
 * original margin and the report element it shows, all fixed by the constructor.
 */
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement
{
    public class GroupCustomElement
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Height { get; private set; }
        public double Width { get; private set; }
        public Thickness Margin { get; private set; }
        public IReportElement Content { get; private set; }

        /// <summary>
        /// The argument order is width then height, while the properties are declared Height then
        /// Width.
        /// </summary>
        public GroupCustomElement(double x, double y, double width, double height, IReportElement content, Thickness margin)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Margin = margin;
            Content = content;
        }
    }
}
