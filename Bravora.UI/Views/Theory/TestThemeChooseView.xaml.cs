/*
 * Code-behind for the test theme choice view, which only suppresses touch boundary feedback on the
 * theme list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bravora.UI.Views.Theory;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для TestThemeChooseView.xaml
    /// </summary>
    public partial class TestThemeChooseView : UserControl
    {
        public TestThemeChooseView()
        {
            InitializeComponent();
        }
        
        private void testTheme_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the event keeps the window from moving when a touch pan hits the end of the
            // list.
            e.Handled = true;
        }
    }
}
