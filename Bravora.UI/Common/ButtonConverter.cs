/*
 * Binding converter that sets a button's visibility from the content a PracticeViewModel currently
 * shows, with the converter parameter naming the button being asked about.
 */
using Bravora.UI.ViewModels;
using Bravora.UI.ViewModels.Single;
using System;
using System.Windows;
using System.Windows.Data;

namespace Bravora.UI.Common
{
    public class ButtonConverter : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns Visible only for SingleTrainingViewModel with "Training" or
        /// SingleExamResultViewModel with "Result"; anything else gives Collapsed. The parameter is
        /// cast to string, so it must be a string or null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var vm = value as PracticeViewModel;

            if (vm != null)
            {
                if (vm.CurrentContent is SingleTrainingViewModel && (string)parameter == "Training")
                {
                    return Visibility.Visible;
                }
                else if (vm.CurrentContent is SingleExamResultViewModel && (string)parameter == "Result")
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }
    }
}
