/*
 * Exam view code-behind that only initializes the components declared in its XAML.
 */
using System.Windows.Controls;
using Bravora.UI.Common;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Логика взаимодействия для SingleExamView.xaml
    /// </summary>
    public partial class SingleExamView : UserControl
    {
        public SingleExamView()
        {
            InitializeComponent();
        }
    }
}
