/*
 * Sizes a ComboBox to its widest item the first time it loads. It opens the drop-down through the
 * automation ExpandCollapse pattern so that item containers get generated. A self-removing handler
 * then measures each container, sets the ComboBox width and collapses the drop-down again. The
 * handler listens to both StatusChanged and DropDownOpened, because it can only measure once the
 * drop-down is open and the containers exist, and either event may come last.
 */
using BriteMex.Plugin.Oae.Common.Types;
using System.Windows;
using System;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// Codebehind for the frequency combobox to make it expand to the width of its contents.
    /// </summary>
    public class ComboBoxWidthBehavior : Behavior<ComboBox>
    {
        /// <summary>
        /// Set true after the first Loaded has started the measuring pass, so later Loaded events
        /// do nothing.
        /// </summary>
        private bool firstTime=false;

        
        protected override void OnAttached()
        {
            base.OnAttached();

            // Setup
            this.AssociatedObject.Loaded += OnLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.Loaded -= OnLoaded;
        }

        // Smoke and mirrors to figure out the correct width of the drop-down on first expand.
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (firstTime)
            return;

            var automationPeer = new ComboBoxAutomationPeer(AssociatedObject);

            // If the peer offers no ExpandCollapse provider, nothing is measured and the ComboBox
            // keeps its current width.
            var expColPattern = automationPeer.GetPattern(PatternInterface.ExpandCollapse) as IExpandCollapseProvider;
            if (expColPattern == null)
            return;

            // Declared as null first so the lambda can refer to itself when it unsubscribes.
            EventHandler handler=null ;

            handler  =
                (a,
                 _) =>
                {
                    // The handler may fire before both conditions hold; it just returns and waits
                    // for the other event.
                    if (!AssociatedObject.IsDropDownOpen ||
                        AssociatedObject.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        return;

                    var max = 0.0;

                    foreach (var item in AssociatedObject.Items)
                    {
                        var container =
                            AssociatedObject.ItemContainerGenerator.ContainerFromItem(item) as ComboBoxItem;

                        if (container == null)
                            continue;

                        // Measuring against infinite space gives each item's natural width, not
                        // limited by the ComboBox's current width.
                        container.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));


                        if (container.DesiredSize.Width > max)
                            max = container.DesiredSize.Width;
                    }

                    // A fixed 25 is added to the widest item, so a widest item of 80 gives a width
                    // of 105.
                    var width = max + 25.0;
                    AssociatedObject.Width = width;

                    // Unhooking from both events after the first successful measure fixes the
                    // width, so later openings don't resize it.
                    AssociatedObject.ItemContainerGenerator.StatusChanged -= handler;
                    AssociatedObject.DropDownOpened -= handler;

                    expColPattern.Collapse();
                };

            AssociatedObject.ItemContainerGenerator.StatusChanged += handler;
            AssociatedObject.DropDownOpened += handler;
            expColPattern.Expand();
            firstTime = true;
        }
    }
}
