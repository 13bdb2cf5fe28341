/*
 * Loads the control's XAML and swallows touch boundary feedback, so panning past the end of a list
 * does not shift the window.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Interaction logic for HistoryView.xaml
    /// </summary>
    public partial class HistoryView : UserControl
    {
        public HistoryView()
        {
            InitializeComponent();
        }

        private void ManipulationFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
