/*
 * Chart view that exposes the shared UI configuration for binding. It keeps the x axis on the
 * latest 300 units unless the user is scrolling.
 */
using System.Windows.Controls;
using Bravora.UI.Common;
using Syncfusion.UI.Xaml.Charts;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Логика взаимодействия для MultiExamConcreteView.xaml
    /// </summary>
    public partial class MultiExamConcreteView : UserControl
    {
        public MultiExamConcreteView()
        {
            InitializeComponent();
        }
        public UiConfiguration UiConfig { get; } = UiConfiguration.Instance;

        private void XAxis_ActualRangeChanged(object sender, ActualRangeChangedEventArgs e)
        {
            if (e.IsScrolling) return;
            // Example: an actual maximum of 1000 gives a visible minimum of 700. This is skipped
            // while scrolling so the user's position is kept.
            e.VisibleMinimum = (double) e.ActualMaximum - 300;
        }
    }
}
