/*
 * Code-behind for the tutorials view. Selecting a tree node that is a BrowserPage navigates
 * WebBrowser to its Url, and the print button prints the browser through Printer.PrintHtml. Once
 * loaded, the view registers with the view model's Messenger for string messages, and any message
 * containing HideBrowser toggles the browser between visible and collapsed. Both registration and
 * error reporting cast DataContext to BaseViewModel.
 */
using System;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Xps;
using Bravora.UI.Common;
using Microsoft.Win32;
using Bravora.UI.Common.Scripts;
using Bravora.UI.Common.Scripts.Handbook;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для TutorialsView.xaml
    /// </summary>
    public partial class TutorialsView : UserControl
    {


        public TutorialsView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Registration happens on Loaded rather than in the constructor, where the code expects
        /// DataContext to be the view model.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as BaseViewModel).Messenger.Register<string>(this, HandleMessage);
        }

        private void HandleMessage(string obj)
        {
            // Contains lets any string that includes HideBrowser trigger the toggle, and each such
            // message flips the state, so two messages restore the original visibility.
            if (obj.Contains("HideBrowser"))
            {
                if (WebBrowser.Visibility == Visibility.Visible)
                    WebBrowser.Visibility = Visibility.Collapsed;
                else WebBrowser.Visibility = Visibility.Visible;
            }
        }
        

        private void treeViewMain_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
        
        private void WebBrowser_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void TreeViewMain_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (TreeViewMain.SelectedItem == null)
                    return;
                var obj = TreeViewMain.SelectedItem ;
                var selectedItem = obj as BrowserPage;
                if (selectedItem != null)
                {
                    // Any exception here, such as a null Url or a Url that is not an absolute Uri,
                    // is discarded, and the browser stays on its previous page.
                    WebBrowser.Source = new Uri(selectedItem.Url);
                }
            }
            catch (Exception)
            { }
            

        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Print errors are shown to the user as an info dialog instead of propagating.
                Printer.PrintHtml(WebBrowser);
            }
            catch (Exception exception)
            {
                ((BaseViewModel) DataContext).Messenger.Send(new InfoDialogMessage(exception.Message));
            }
            
        }
        
    }
}
