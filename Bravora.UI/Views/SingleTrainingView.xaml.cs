/*
 * Training chart view that exposes the shared UI configuration. It keeps the x axis showing the
 * latest 500 units when the user is not scrolling.
 */
using System.Windows.Controls;
using Bravora.UI.Common;
using Syncfusion.UI.Xaml.Charts;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Логика взаимодействия для SingleTrainingView.xaml
    /// </summary>
    public partial class SingleTrainingView : UserControl
    {
        public SingleTrainingView()
        {
            InitializeComponent();
        }

        public UiConfiguration UiConfig { get; } = UiConfiguration.Instance;

        private void XAxis_ActualRangeChanged(object sender, ActualRangeChangedEventArgs e)
        {
            if (e.IsScrolling) return;
            // Example: an actual maximum of 2000 gives a visible minimum of 1500. This is skipped
            // while scrolling so a manual scroll is kept.
            e.VisibleMinimum = (double) e.ActualMaximum - 500;
        }
    }
}
