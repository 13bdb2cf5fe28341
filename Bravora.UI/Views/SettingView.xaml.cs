/*
 * Settings control that exposes the shared UI configuration and lets only digits through typed
 * text input.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using Bravora.UI.Common;

namespace Bravora.UI.Views
{
    /// <summary>
    ///     Логика взаимодействия для SettingView.xaml
    /// </summary>
    public partial class SettingView : UserControl
    {
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            // Text containing any non-digit, such as "5a" or "-", is marked handled and dropped,
            // while "42" passes through.
            e.Handled = regex.IsMatch(e.Text);
        }
        public SettingView()
        {
            InitializeComponent();
        }
        public UiConfiguration UiConfig { get; } = UiConfiguration.Instance;
    }
}
