/*
 * Copies a ScrollViewer's horizontal scroll offset into a bindable dependency property. The
 * behaviour subscribes to ScrollChanged when attached and unsubscribes when detaching. Each scroll
 * event writes the event's horizontal offset into HorisontalScrollPosition. Setting that property
 * does not move the viewer.
 */
namespace Jaltatec.Bootstrapper.Behaviors
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Interactivity;

	public class ScrollBehaviour : Behavior<ScrollViewer>
	{
		public static readonly DependencyProperty HorisontalScrollPositionProperty =
			DependencyProperty.Register("HorisontalScrollPosition", typeof(double), typeof(ScrollBehaviour),
				new PropertyMetadata(0.0));

		public static readonly DependencyProperty VerticalScrollPositionProperty =
			DependencyProperty.Register("VerticalScrollPosition", typeof(int), typeof(ScrollBehaviour), new PropertyMetadata(0));

		public double HorisontalScrollPosition
		{
			get { return (double)this.GetValue(HorisontalScrollPositionProperty); }
			set { this.SetValue(HorisontalScrollPositionProperty, value); }
		}

		public int VerticalScrollPosition
		{
			get { return (int)this.GetValue(VerticalScrollPositionProperty); }
			set { this.SetValue(VerticalScrollPositionProperty, value); }
		}

		protected override void OnAttached()
		{
			this.AssociatedObject.ScrollChanged += this.OnAssociatedObjectOnScrollChanged;
			base.OnAttached();
		}

		private void OnAssociatedObjectOnScrollChanged(object sender, ScrollChangedEventArgs args)
		{
			this.HorisontalScrollPosition = args.HorizontalOffset;
		}

		protected override void OnDetaching()
		{
			this.AssociatedObject.ScrollChanged -= this.OnAssociatedObjectOnScrollChanged;
			base.OnDetaching();
		}
	}
}
