using System.Windows.Controls;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Логика взаимодействия для MultiExamView.xaml
    /// </summary>
    public partial class MultiExamView : UserControl
    {
        /// <summary>
        /// Only loads the XAML component tree; there is no code-behind logic.
        /// </summary>
        public MultiExamView()
        {
            InitializeComponent();
        }
    }
}
