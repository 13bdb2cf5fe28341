/*
 * User-control code-behind that only initializes the components declared in its XAML.
 */
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Charts;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Логика взаимодействия для MultiExamResultView.xaml
    /// </summary>
    public partial class MultiExamResultView : UserControl
    {
        public MultiExamResultView()
        {
            InitializeComponent();
        }
    }
}
