using System.Windows.Controls;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Логика взаимодействия для SingleExamResultView.xaml
    /// </summary>
    public partial class SingleExamResultView : UserControl
    {
        public SingleExamResultView()
        {
            InitializeComponent();
        }
    }
}
