/*
 * User-control code-behind that loads its XAML and marks boundary-feedback events as handled, so
 * the window does not bounce when touch panning reaches the edge.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Interaction logic for DummiesSelectionView.xaml
    /// </summary>
    public partial class DummiesSelectionView : UserControl
    {
        public DummiesSelectionView()
        {
            InitializeComponent();
        }

        private void ManipulationFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
