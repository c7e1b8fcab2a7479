/*
 * Serializable snapshot of one report element, holding its type name, position, optional size,
 * angle, margins, flags, settings and child descriptors, so a whole tree of elements can travel
 * inside a copy command and be rebuilt from it.
 */
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using System;
using System.Collections.Generic;
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    [Serializable]
    public class ElementDescriptor
    {
        public string ElementType { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double? Width { get; private set; }
        public double? Height { get; private set; }
        public double Angle { get; private set; }
        public double MarginTop { get; private set; }
        public double MarginBottom { get; private set; }
        public double MarginLeft { get; private set; }
        public double MarginRight { get; private set; }
        public bool IsLayoutElement { get; private set; }
        public bool IsMultiPageElement { get; private set; }
        public ReportElementSettingsVO Settings { get; private set; }
        public IEnumerable<ElementDescriptor> Elements { get; private set; }

        /// <summary>
        /// The WPF Thickness is split into four doubles, so the object keeps plain numbers rather
        /// than the struct; for example a Thickness built as (5, 10, 15, 20), meaning Left, Top,
        /// Right, Bottom, gives MarginLeft 5, MarginTop 10, MarginRight 15, MarginBottom 20.
        /// </summary>
        public ElementDescriptor(string elementType, double x, double y, double? width, double? height,
            double angle, Thickness margin, bool isLayoutElement, ReportElementSettingsVO settings,
            IEnumerable<ElementDescriptor> elements, bool isMultiPageElement)
        {
            ElementType = elementType;
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Angle = angle;
            MarginTop = margin.Top;
            MarginBottom = margin.Bottom;
            MarginLeft = margin.Left;
            MarginRight = margin.Right;
            IsLayoutElement = isLayoutElement;
            IsMultiPageElement = isMultiPageElement;
            Settings = settings;
            Elements = elements;
        }

        /// <summary>
        /// Only the position can change after construction, and the descriptors in Elements keep
        /// their own coordinates.
        /// </summary>
        public void SetLocation(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
