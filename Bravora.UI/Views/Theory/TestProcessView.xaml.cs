/*
 * Code-behind for the test question view: it copies the answer ListBox's current selection into
 * TestingProcessViewModel.SelectedAnswers and suppresses touch boundary feedback on the answer
 * list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bravora.UI.Common;
using Bravora.UI.ViewModels.Theory;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для TestProcessView.xaml
    /// </summary>
    public partial class TestProcessView : UserControl
    {
        public TestProcessView()
        {
            InitializeComponent();
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext == null)
                return;
            (DataContext as TestingProcessViewModel).SelectedAnswers.Clear();
            // The collection is cleared and then refilled from every selected item, so after each
            // selection change, including a deselection, it matches the ListBox exactly.
            foreach (var selected in ListBox.SelectedItems)
            {
                (DataContext as TestingProcessViewModel).SelectedAnswers.Add(selected as Answer);
            }
        }

        private void answers_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
