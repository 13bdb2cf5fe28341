/*
 * Code-behind for a tree of video entries: choosing an entry with a non-empty Url loads that
 * address into the view model's video control, while releasing the mouse or a touch expands and
 * selects the current item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bravora.UI.Common.Scripts.Handbook;
using Bravora.UI.ViewModels.Theory;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для VideosView.xaml
    /// </summary>
    public partial class VideosView : UserControl
    {
        public VideosView() {
            InitializeComponent();
        }

        /// <summary>
        /// Marking the feedback handled keeps the window from bouncing when a touch pan runs past
        /// the end of the tree.
        /// </summary>
        private void treeViewMain_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e) {
            e.Handled = true;
        }

        public void treeViewMain_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if (TreeViewMain.SelectedItem == null)
                return;
            // Only BrowserPage items with a Url load a video. Other tree nodes, and folder nodes
            // with their empty Url, leave the current video as it is.
            var page = TreeViewMain.SelectedItem as BrowserPage;
            if (page == null || string.IsNullOrEmpty(page.Url))
                return;
            // DataContext must be a VideosViewModel, and the Url must form an absolute Uri or the
            // constructor throws.
            var vc = ((VideosViewModel)DataContext).VideoControl;
            if (vc != null)
                vc.Source = new System.Uri(page.Url);
        }

        private void treeViewMain_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            var treeView = sender as TreeView;
            // When the tree is filled through ItemsSource, SelectedItem is the data object, so
            // this cast gives null.
            var treeViewItem = treeView?.SelectedItem as TreeViewItem;
            if (treeViewItem == null) 
                return;
            treeViewItem.IsExpanded = true;
            treeViewItem.IsSelected = true;
        }

        private void treeViewMain_PreviewTouchUp(object sender, TouchEventArgs e) {
            var treeView = sender as TreeView;
            var treeViewItem = treeView.SelectedItem as TreeViewItem;
            if (treeViewItem != null) {
                treeViewItem.IsExpanded = true;
                treeViewItem.IsSelected = true;
            }
        }
    }
}
