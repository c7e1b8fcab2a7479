using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    /// <summary>
    /// The column of small pictures of one ear beside the live or edited picture: a bordered,
    /// scrolling stack of picture controls.
    /// </summary>
    public sealed class SidePanel : Border
    {
        private readonly StackPanel stackPanel = new StackPanel();
        private readonly ScrollViewer scrollViewer;

        public SidePanel()
        {
            scrollViewer = new ScrollViewer
                {
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    Content = stackPanel
                };
            Child = scrollViewer;
        }

        /// <summary>
        /// The name is given to the stack the pictures stand in as well: a picture control offers
        /// Edit unless its stack is named "Edit".
        /// </summary>
        public new string Name
        {
            get { return base.Name; }
            set
            {
                base.Name = value;
                stackPanel.Name = value;
            }
        }

        public int Count
        {
            get { return stackPanel.Children.Count; }
        }

        public IEnumerable<PictureControlSmall> SmallPictureControls
        {
            get { return stackPanel.Children.OfType<PictureControlSmall>(); }
        }

        public void Clear()
        {
            stackPanel.Children.Clear();
        }

        /// <summary>Adds the controls in their order; null adds none.</summary>
        public void Add(IEnumerable<UIElement> elements)
        {
            if (elements == null)
                return;
            foreach (UIElement element in elements)
                stackPanel.Children.Add(element);
        }

        public void ScrollToBottom()
        {
            scrollViewer.ScrollToBottom();
        }
    }
}
