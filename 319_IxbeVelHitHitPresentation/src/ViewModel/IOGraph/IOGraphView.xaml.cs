/*
 * Code-behind for a WPF user control whose constructor only builds the control's XAML-declared
 * content through InitializeComponent.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using NorsaVel.GraphLibrary;

namespace IxbeVel.Hit.HitPresentation.ViewModel.IOGraph
{
    public partial class IOGraphView : UserControl
    {
        public IOGraphView()
        {
            InitializeComponent();
        }
    }
}
