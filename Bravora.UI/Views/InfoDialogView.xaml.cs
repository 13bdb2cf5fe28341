using System.Windows.Controls;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Interaction logic for InfoDialogView.xaml
    /// </summary>
    public partial class InfoDialogView : UserControl
    {
        /// <summary>
        /// Only loads the XAML component tree; there is no code-behind logic.
        /// </summary>
        public InfoDialogView()
        {
            InitializeComponent();
        }
    }
}
