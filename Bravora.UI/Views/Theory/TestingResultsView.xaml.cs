/*
 * Code-behind for the testing results view that pushes text box edits to their bindings as they
 * are typed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для TestingResultsView.xaml
    /// </summary>
    public partial class TestingResultsView : UserControl
    {
        public TestingResultsView()
        {
            InitializeComponent();
        }
        
        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox) sender;
            // Updating the Text binding on each change sends every keystroke to the source instead
            // of waiting for focus loss, and a text box with no binding is skipped.
            var result = textBox.GetBindingExpression(TextBox.TextProperty);
            result?.UpdateSource();
        }
        
    }
}
