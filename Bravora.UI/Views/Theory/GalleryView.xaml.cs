/*
 * Code-behind for a gallery view in which the tree's selected node, read as a BrowserPage, drives
 * three actions. Selecting a node loads its image into ImageViewer, and the print and zoom buttons
 * act on that same node. Nodes with a null or empty Url are skipped by the selection, print and
 * zoom handlers. Empty selections and print errors are reported as an InfoDialogMessage through
 * the view model's Messenger, so DataContext must be a BaseViewModel, and it must be a
 * GalleryViewModel for zoom to work.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Bravora.UI.Common;
using Bravora.UI.Common.Scripts;
using Bravora.UI.Common.Scripts.Handbook;
using Bravora.UI.ViewModels.Theory;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для GalleryView.xaml
    /// </summary>
    public partial class GalleryView : UserControl
    {
        public GalleryView()
        {
            InitializeComponent();
        }

        private void treeViewMain_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the whole window from shifting when a touch pan
            // reaches the end of the tree.
            e.Handled = true;
        }

        public void Print_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            
            var selectedItem = TreeViewMain.SelectedItem as BrowserPage;
            if ((selectedItem == null) || String.IsNullOrEmpty(selectedItem.Url))
            {
                ((BaseViewModel) DataContext).Messenger.Send(new InfoDialogMessage(LanguageLocalisation.getInstance().PrintUnselectedImage));
                return;
            }
            try
            {
                // Exceptions from printing are not rethrown; only their message is shown in an
                // info dialog.
                Printer.PrintImage(selectedItem.Url);
            }
            catch (Exception e)
            {
                ((BaseViewModel) DataContext).Messenger.Send(new InfoDialogMessage(e.Message));
            }
        }

        public void treeViewMain_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (TreeViewMain.SelectedItem == null)
                return;
            var selectedItem = TreeViewMain.SelectedItem as BrowserPage;
            // Folder nodes carry an empty Url and leave the current image as it is; file nodes
            // carry the file's full path.
            if (selectedItem == null || String.IsNullOrEmpty(selectedItem.Url))
                return;
            // Url must be an absolute Uri, such as a full file path, because a relative string
            // makes the Uri constructor throw.
            ImageViewer.Source = new BitmapImage(new Uri(selectedItem.Url));
        }

        private void Zoom_Click(object sender, RoutedEventArgs e)
        {
            // Zoom builds a new BitmapImage from the Url instead of reusing ImageViewer.Source,
            // and does nothing when ZoomAction is unset.
            var selectedItem = TreeViewMain.SelectedItem as BrowserPage;
            if (selectedItem == null || String.IsNullOrEmpty(selectedItem.Url))
                return;
            (DataContext as GalleryViewModel).ZoomAction?.Invoke(
                new BitmapImage(new Uri(selectedItem.Url)));
        }
    }
}
