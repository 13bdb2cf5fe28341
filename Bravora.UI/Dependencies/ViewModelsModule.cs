/*
 * Registers every view model with Autofac under its own concrete type, which is how the navigation
 * service resolves them by type. No lifetime is given, so Autofac's default applies: each resolve,
 * and thus each navigation, builds a fresh instance with its constructor dependencies injected.
 */
using Autofac;
using Bravora.UI.ViewModels;
using Bravora.UI.ViewModels.Infrastructure;
using Bravora.UI.ViewModels.Multi;
using Bravora.UI.ViewModels.Single;
using Bravora.UI.ViewModels.Theory;

namespace Bravora.UI.Dependencies
{
    public class ViewModelsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {

            // The main window's view model is registered here as well, so it receives the shared
            // navigation service, messenger and medical system through its constructor.
            builder.RegisterType<MainWindowViewModel>();

            #region TheoryModels

            builder.RegisterType<TheoryViewModel>();
            builder.RegisterType<TutorialsViewModel>();
            builder.RegisterType<GalleryViewModel>();
            builder.RegisterType<ImageViewModel>();
            builder.RegisterType<VideoControlViewModel>();
            builder.RegisterType<VideosViewModel>();
            builder.RegisterType<TestingViewModel>();
            builder.RegisterType<TestThemeChooseViewModel>();
            builder.RegisterType<TestingProcessViewModel>();
            builder.RegisterType<TestingResultsViewModel>();
            builder.RegisterType<TheorySettingsViewModel>();

            #endregion

            // Practice, exam, result and settings screens; a new screen needs a registration here,
            // or resolving it on NavigateTo throws.
            builder.RegisterType<HistoryViewModel>();
            builder.RegisterType<DummySelectionViewModel>();
            builder.RegisterType<PracticeViewModel>();
            builder.RegisterType<MultiExamViewModel>();
            builder.RegisterType<SingleTrainingViewModel>();
            builder.RegisterType<SingleExamViewModel>();
            builder.RegisterType<MultiExamDummiesViewModel>(); 
            builder.RegisterType<MultiExamConcreteViewModel>(); 
            builder.RegisterType<MultiExamResultViewModel>();
            builder.RegisterType<SingleExamResultViewModel>();
            builder.RegisterType<SettingViewModel>();
            builder.RegisterType<InfoDialogViewModel>();
        }
    }
}
