/*
 * Code-behind for the theory settings view that writes text box edits to their bound source while
 * the user types.
 */
using System.Windows;
using System.Windows.Controls;
using Bravora.UI.Views.Theory;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для TheorySettingsView.xaml
    /// </summary>
    public partial class TheorySettingsView : UserControl
    {
        public TheorySettingsView()
        {
            InitializeComponent();
        }
        
        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox) sender;
            // Without this call a TextBox updates its source only on focus loss; the null check
            // skips text boxes that have no Text binding.
            var result = textBox.GetBindingExpression(TextBox.TextProperty);
            result?.UpdateSource();
        }
    }
}
