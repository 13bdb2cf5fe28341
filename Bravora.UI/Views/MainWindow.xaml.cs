/*
 * Main window that builds the dependency container, resolves its view model as the data context,
 * and switches between theory and practice modes. Each mode's button is disabled while that mode
 * is active. The container is a static field that is rebuilt on every construction. The main grid
 * is scaled against a 1920×1080 reference size.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Autofac;
using Bravora.Core.Configuration;
using Bravora.UI.Common.Scripts;
using Bravora.UI.ViewModels.Infrastructure;
using GalaSoft.MvvmLight.Threading;

namespace Bravora.UI.Views
{
    public partial class MainWindow : Window
    {
        private static IContainer container;

        public MainWindow()
        {
            // Must run before the Resolve call below, because the container field stays null until
            // it is built.
            Startup();
            InitializeComponent();
            DataContext = container.Resolve<MainWindowViewModel>();
            // When theory is disabled in the configuration, its button is hidden and practice mode
            // is selected instead. The handlers ignore their event args, so passing null is fine.
            if (CoreConfiguration.Default.IsTheoryDisabled)
            {
                TheoryButton.Visibility = Visibility.Collapsed;
                PracticeButton_OnClick(PracticeButton,null);
            }
            else
            {
                TheoryButton_OnClick(TheoryButton, null);
            }
            Closing += (DataContext as MainWindowViewModel).MainWindow_Closing;
        }

        private void Startup()
        {
            var builder = new ContainerBuilder();
            // Picks up every Autofac module in the assemblies already loaded, including
            // UiDependencyModule.
            builder.RegisterAssemblyModules(AppDomain.CurrentDomain.GetAssemblies());
            container = builder.Build();
            DispatcherHelper.Initialize();
            Paths.InitializeDirectory();
        }

        private void TheoryButton_OnClick(object sender, RoutedEventArgs e)
        {
            TheoryButton.IsEnabled = false;
            PracticeButton.IsEnabled = true;
        }

        private void Button_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: a size of 960×540 gives scales of 0.5 and 0.5, so the grid is scaled to
            // 0.5. A size of 1920×540 averages 1.0 and 0.5 to 0.75.
            double heightScale = e.NewSize.Height / 1080;
            double widthScale = e.NewSize.Width / 1920;
            var scale = (widthScale + heightScale) / 2;
            MainGrid.LayoutTransform = new ScaleTransform(scale, scale);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing this window ends the whole application.
            Application.Current.Shutdown();
        }


        private void PracticeButton_OnClick(object sender, RoutedEventArgs e)
        {
            TheoryButton.IsEnabled = true;
            PracticeButton.IsEnabled = false;
        }
    }
}
