/*
 * Provides a measurement control with a single button that, when clicked, reports an LTASS restart
 * request and switches its own tooltip to the finalize-measurement text. The control binds to
 * itself. Its image source, tooltip and enabled state are dependency properties, so the markup can
 * follow them.
 */
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
	public partial class LTASS_ControlGroup : BriteMex.MeasureControl.MeasureControl
	{
		#region Events
		public event EventHandler<EventArgs<MeasureButton>> ButtonClick;
		#endregion //Events

		#region Constructor
		/// <summary>
		/// Runs InitializeComponent first so the markup's elements exist before the image path is
		/// set and before the control becomes its own DataContext; the markup's bindings then
		/// resolve against the dependency properties below.
		/// </summary>
		public LTASS_ControlGroup()
		{
			this.InitializeComponent();

			LTASSImageSource = "pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/buttons_ltas_32x32.png";

			this.DataContext = this;


		}
		#endregion //Constructor

		#region EventHandling
		/// <summary>
		/// Raises ButtonClick only when there are subscribers. The tooltip is changed to the
		/// finalize text in every case, including when no one is listening.
		/// </summary>
		private void btnStart_Click(object sender, RoutedEventArgs e)
		{
			if (ButtonClick != null)
				ButtonClick(this, new EventArgs<MeasureButton>(MeasureButton.LTASS_Restart));

			// After the first click the tooltip stays on the finalize text; nothing in this class
			// sets it back to its empty default.
			LTASSToolTip = StringResource.strFinalizeMeasurement;
		}
		#endregion //EventHandling

		#region Properties
		public string LTASSToolTip
		{
			get { return (string)GetValue(LTASSToolTipProperty); }
			set { SetValue(LTASSToolTipProperty, value); }
		}

		public static readonly DependencyProperty LTASSToolTipProperty =
		  DependencyProperty.Register("LTASSToolTip", typeof(string), typeof(LTASS_ControlGroup),
		  new UIPropertyMetadata(string.Empty));

		public string LTASSImageSource
		{
			get { return (string)GetValue(LTASSImageSourceProperty); }
			set { SetValue(LTASSImageSourceProperty, value); }
		}

		public static readonly DependencyProperty LTASSImageSourceProperty =
		  DependencyProperty.Register("LTASSImageSource", typeof(string), typeof(LTASS_ControlGroup),
		  new UIPropertyMetadata("pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/buttons_ltas_32x32.png"));

		/// <summary>
		/// Defaults to false, so the control starts disabled until a caller sets it.
		/// </summary>
		public bool Enabled
		{
			get { return (bool)GetValue(EnabledProperty); }
			set { SetValue(EnabledProperty, value); }
		}

		public static readonly DependencyProperty EnabledProperty =
		  DependencyProperty.Register("Enabled", typeof(bool), typeof(LTASS_ControlGroup),
		  new UIPropertyMetadata(false));
		#endregion //Properties

	}
}
