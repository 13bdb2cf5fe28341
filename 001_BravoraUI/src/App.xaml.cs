using Bravora.UI.Properties;
using Bravora.UI.ViewModels.Multi.AdministrationExam;
using System.Collections.Generic;

namespace Bravora.UI
{
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// This field can be reached from anywhere by casting Application.Current to App.
        /// </summary>
        public List<string> SelectedDummies;
    }
}
