/*
 * Declares a user control with three integer dependency properties, Release, DepthQuality and
 * CurrentValue. They are registered once in the static constructor and exposed through wrappers
 * that only call GetValue and SetValue. Because of that, values set from XAML or bindings, which
 * skip the wrappers, still land in the same store. A separate partial class loads the control's
 * XAML in its constructor.
 */
using System.Windows;

namespace Bravora.UI.Controls
{
    public class CompressionUserControl : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty ReleaseProperty;
        public static readonly DependencyProperty DepthQualityProperty;
        public static readonly DependencyProperty CurrentValueProperty;

        static CompressionUserControl()
        {
            ReleaseProperty = DependencyProperty.Register("Release", typeof(int), typeof(CompressionUserControl));
            DepthQualityProperty = DependencyProperty.Register("DepthQuality", typeof(int), typeof(CompressionUserControl));
            CurrentValueProperty = DependencyProperty.Register("CurrentValue", typeof(int), typeof(CompressionUserControl));
        }

        public int Release
        {
            get => (int)GetValue(ReleaseProperty);
            set => SetValue(ReleaseProperty, value);
        }

        public int DepthQuality
        {
            get => (int)GetValue(DepthQualityProperty);
            set => SetValue(DepthQualityProperty, value);
        }

        public int CurrentValue
        {
            get => (int)GetValue(CurrentValueProperty);
            set => SetValue(CurrentValueProperty, value);
        }
    }
}

/// <summary>
/// Interaction logic for CompressionControl.xaml
/// </summary>
namespace Bravora.UI.Controls
{
    public partial class CompressionControl
    {
        /// <summary>
        /// InitializeComponent builds the visual tree from the matching XAML before any named
        /// element is touched.
        /// </summary>
        public CompressionControl()
        {
            InitializeComponent();
        }
    }
}
