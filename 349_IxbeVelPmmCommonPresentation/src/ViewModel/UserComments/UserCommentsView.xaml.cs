using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxbeVel.Pmm.CommonPresentation.ViewModel.UserComments
{
    /// <summary>
    /// Interaction logic for UserCommentsView.xaml
    /// </summary>
    public partial class UserCommentsView : UserControl
    {
        #region Fields

        private UniformGrid _uniformGrid;

        #endregion

        #region Constructor

        public UserCommentsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Store a reference to the UniformGrid for later use.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UniformGridLoaded(object sender, RoutedEventArgs e)
        {
            // Kept so the collection handler can reach the panel, which the ItemsControl creates
            // from its template and is not named in XAML.
            _uniformGrid = (UniformGrid)sender;
            _uniformGrid.Rows = UserCommentsItemsControl.Items.Count;
        }

        /// <summary>
        /// Subscribes to changes of the items so that the row count of the UniformGrid
        /// follows the number of items.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsControlLoaded(object sender, RoutedEventArgs e)
        {
            ((INotifyCollectionChanged)((ItemsControl)sender).Items).CollectionChanged += UserCommentsView_CollectionChanged;
        }

        /// <summary>
        /// Detaches the handler so an unloaded view is not kept alive by its items.
        /// </summary>
        private void ItemsControlUnLoaded(object sender, RoutedEventArgs e)
        {
            ((INotifyCollectionChanged)((ItemsControl)sender).Items).CollectionChanged -= UserCommentsView_CollectionChanged;
        }

        /// <summary>
        /// If items change before the panel loads, _uniformGrid is still null and the rows
        /// are set by UniformGridLoaded instead.
        /// </summary>
        void UserCommentsView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var itemCollection = sender as ItemCollection;

            if (itemCollection == null || _uniformGrid == null)
            {
                return;
            }

            // Rows equals the item count so a single column holds exactly one row per comment;
            // with zero comments Rows is 0, which UniformGrid treats as unset.
            _uniformGrid.Rows = itemCollection.Count;
        }

        #endregion
    }
}
