/*
 * Code-behind for the testing view that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Bravora.UI.Views.Theory;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для TestingView.xaml
    /// </summary>
    public partial class TestingView : UserControl
    {
        public TestingView()
        {
            InitializeComponent();
        }
    }
}
