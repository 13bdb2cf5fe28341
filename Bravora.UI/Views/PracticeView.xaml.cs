using System.Windows.Controls;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Логика взаимодействия для PracticeView.xaml
    /// </summary>
    public partial class PracticeView : UserControl
    {
        /// <summary>
        /// Only loads the XAML component tree; there is no code-behind logic.
        /// </summary>
        public PracticeView()
        {
            InitializeComponent();
        }
    }
}
