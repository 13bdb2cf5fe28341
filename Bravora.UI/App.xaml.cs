/*
 * Shows the on-screen keyboard while a text box has focus and hides it when focus leaves. It also
 * holds a public list of strings on the application object.
 */
using Bravora.UI.Properties;
using System.Collections.Generic;
using System.Windows;
using Bravora.UI.Common.Scripts;

namespace Bravora.UI
{
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        public List<string> SelectedDummies;

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            KeyBoardHelper.ShowKeyBoard();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            KeyBoardHelper.HideKeyBoard();
        }
    }
}
