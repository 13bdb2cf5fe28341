/*
 * Loads the control's XAML and exposes the shared UiConfiguration instance as a read-only property
 * for binding.
 */
using System.Windows.Controls;
using Bravora.UI.Common;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Логика взаимодействия для MultiExamDummiesView.xaml
    /// </summary>
    public partial class MultiExamDummiesView : UserControl
    {
        public MultiExamDummiesView()
        {
            InitializeComponent();
        }
        public UiConfiguration UiConfig { get; } = UiConfiguration.Instance;

    }
}
