using System.Windows;
using System.Windows.Controls;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для ImageView.xaml
    /// </summary>
    public partial class ImageView : UserControl
    {
        /// <summary>
        /// Holds no logic of its own; content comes from the XAML and its data context.
        /// </summary>
        public ImageView()
        {
            InitializeComponent();
        }
    }
}
