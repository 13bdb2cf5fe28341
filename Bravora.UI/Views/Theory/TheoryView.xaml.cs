/*
 * Code-behind for the theory view's menu, which disables the button of the active section and
 * enables every other Button among Grid's direct children.
 */
using System.Windows;
using System.Windows.Controls;
using Bravora.UI.Common;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для TheoryView.xaml
    /// </summary>
    public partial class TheoryView : UserControl
    {
        public TheoryView()
        {
            InitializeComponent();
            // Calling the handler with ButtonTutorial marks the tutorial section as active at
            // startup; the null event args are never read.
            menuButton_Click(ButtonTutorial, null);
        }
        
        private  void menuButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var component in Grid.Children)
            {
                if(!(component is Button b))
                    continue;
                b.IsEnabled = !b.Equals(sender);
            }
        }
    }
}
