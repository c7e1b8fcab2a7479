/*
 * A WPF tree view whose entries are all wrapped in CommonTreeViewItem, so the item overrides below
 * apply at every depth. The items filter their own routed events. Expanded and Collapsed reach
 * listeners only for enabled items that have children. Selected reaches them only for leaf or
 * disabled items, and double-clicks are swallowed. GetChildItem finds the container of a data
 * object among one container's direct children.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public class CommonTreeView : TreeView
    {
        /// <summary>
        /// Bubbling routed event owned by CommonTreeView, registered in the static constructor; the
        /// SelectionCancelled CLR event below adds and removes handlers through it.
        /// </summary>
        public static RoutedEvent SelectionCancelledEvent;
        static CommonTreeView()
        {
            CommonTreeView.SelectionCancelledEvent = EventManager.RegisterRoutedEvent("SelectionCancelled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CommonTreeView));
        }

        public event RoutedEventHandler SelectionCancelled
        {
            add { AddHandler(SelectionCancelledEvent, value); }
            remove { RemoveHandler(SelectionCancelledEvent, value); }
        }
        
        /// <summary>
        /// Leaves the base call out, so the tree does not raise its SelectedItemChanged event.
        /// </summary>
        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
        }
        /// <summary>
        /// Wraps each top-level entry in a CommonTreeViewItem; the item class does the same for its
        /// own children.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CommonTreeViewItem();
        }
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CommonTreeViewItem;
        }
    }

    public class CommonTreeViewItem : TreeViewItem
    {

        #region Parameters
        private bool canExpandOnInput;
        private bool canExpand;
        private bool itemIsEnabled;
        
        #endregion

        #region Constructors
        public CommonTreeViewItem()
        {
        }
        #endregion

        #region Properties
        private bool CanExpandOnInput
        {
            get { return this.canExpandOnInput; }
            set { this.canExpandOnInput = value; }
        }

        private bool CanExpand
        {
            get { return this.canExpand; }
            set { this.canExpand = value; }
        }

        private bool ItemIsEnabled
        {
            get { return this.itemIsEnabled; }
            set { this.itemIsEnabled = value; }
        }
        #endregion

        #region Methods
        protected virtual void OnCollapsing(RoutedEventArgs e)
        {
            this.RaiseEvent(e);
        }

        protected virtual void OnExpanding(RoutedEventArgs e)
        {
            this.RaiseEvent(e);
        }

        /// <summary>
        /// Requires the event's original source to be a CommonTreeViewItem, else the casts throw.
        /// The base call raises the Expanded routed event. When the item has no children or is
        /// disabled, the event is marked handled and not raised. CanExpandOnInput is set and read
        /// within this call only.
        /// </summary>
        protected override void OnExpanded(RoutedEventArgs e)
        {
            bool hasItems = ((CommonTreeViewItem)(((TreeViewItem)e.OriginalSource))).HasItems;
            bool isEnabled = ((CommonTreeViewItem)((TreeViewItem)e.OriginalSource)).IsEnabled;
            this.CanExpandOnInput = hasItems & isEnabled;

            if (this.CanExpandOnInput)
            {
                base.OnExpanded(e);
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same rule as OnExpanded, applied to the Collapsed event.
        /// </summary>
        protected override void OnCollapsed(RoutedEventArgs e)
        {
            bool hasItems = ((CommonTreeViewItem)(((TreeViewItem)e.OriginalSource))).HasItems;
            bool isEnabled = ((CommonTreeViewItem)((TreeViewItem)e.OriginalSource)).IsEnabled;
            this.CanExpandOnInput = hasItems & isEnabled;

            if (this.CanExpandOnInput)
            {
                base.OnCollapsed(e);
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The reverse of OnExpanded: an enabled item with children swallows its Selected event,
        /// while a leaf or a disabled item raises it through the base call. For example, selecting
        /// a parent node with two children tells no Selected listener.
        /// </summary>
        protected override void OnSelected(RoutedEventArgs e)
        {
            bool hasItems = ((CommonTreeViewItem)(((TreeViewItem)e.OriginalSource))).HasItems;
            bool isEnabled = ((CommonTreeViewItem)((TreeViewItem)e.OriginalSource)).IsEnabled;
            this.CanExpandOnInput = hasItems & isEnabled;

            if (this.CanExpandOnInput)
            {
                e.Handled = true;
            }
            else
            {
                base.OnSelected(e);
            }
        }

        /// <summary>
        /// Every double-click is marked handled and the base is not called.
        /// </summary>
        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CommonTreeViewItem();
        }
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CommonTreeViewItem;
        }

        /// <summary>
        /// Looks only at the direct children of container. It first asks the generator for the
        /// container of data, ignoring any exception. Failing that, it scans Items for a
        /// CommonTreeViewItem whose DataContext equals data, or for an entry equal to data, whose
        /// generated container is returned. Null arguments, no match, or a container that is not a
        /// CommonTreeViewItem give null.
        /// </summary>
        public static CommonTreeViewItem GetChildItem(ItemsControl container, object data)
        {
            if (container == null || data == null)
            {
                return null;
            }
            
            try
            {
                CommonTreeViewItem childContainer = container.ItemContainerGenerator.ContainerFromItem(data) as CommonTreeViewItem;
                if (childContainer != null)
                {
                    return childContainer;
                }
            }
            catch
            { }

            foreach (object item in container.Items)
            {
                if(item != null)
                {
                    if ((item is CommonTreeViewItem) && ((item as CommonTreeViewItem).DataContext != null) && ((item as CommonTreeViewItem).DataContext.Equals(data)))
                    {
                        return item as CommonTreeViewItem;
                    }
                    else if (item.Equals(data))
                    {
                        return container.ItemContainerGenerator.ContainerFromItem(item) as CommonTreeViewItem;
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
