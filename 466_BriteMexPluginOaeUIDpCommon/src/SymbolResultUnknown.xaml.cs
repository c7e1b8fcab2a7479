/*
 * Supplies SymbolBase with the XAML path's geometry, its stroke thickness and the canvas size.
 * Unlike the other symbol controls here, it declares no GetEncirclement override.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
		public partial class SymbolResultUnknown : UiCommon.SymbolBase
		{
				public SymbolResultUnknown()
				{
						InitializeComponent();
				}
				protected override System.Windows.Media.Geometry SymbolGeometry
				{
						get
						{
								return path.Data;
						}
				}
				protected override System.Windows.Size SymbolBaseSize
				{
						get
						{
								// Reads zero until the canvas has been laid out.
								return new Size(canvas.ActualWidth, canvas.ActualHeight);
						}
				}
				protected override double ActualStrokeThickness
				{
						get
						{
								return path.StrokeThickness;
						}
				}
		}
}
