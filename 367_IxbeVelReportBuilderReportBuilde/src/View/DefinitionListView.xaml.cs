/*
 * Code-behind for a user control that registers an inheritable attached ShowPreview flag, so a
 * value set on any ancestor flows down to descendants that read it.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    using System.Windows;
    using System.Windows.Controls;

    [ExcludeFromCodeCoverage]
    public partial class DefinitionListView // UserControl
    {
        /// <summary>
        /// Defaults to true; because of Inherits, an element with no local value sees the nearest
        /// ancestor's setting.
        /// </summary>
        public static readonly DependencyProperty ShowPreviewProperty =
            DependencyProperty.RegisterAttached("ShowPreview", typeof (bool), typeof (DefinitionListView),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetShowPreview(DependencyObject obj)
        {
            return (bool) obj.GetValue(ShowPreviewProperty);
        }

        public static void SetShowPreview(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowPreviewProperty, value);
        }

        public DefinitionListView()
        {
            InitializeComponent();
        }
    }
}
