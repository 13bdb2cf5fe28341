/*
 * Converts between ManekenType values and display names. When the configured language contains
 * ENG, values pass through unchanged; otherwise they are mapped through a fixed dictionary holding
 * the Adult and Child names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Bravora.Core.Configuration;

namespace Bravora.UI.Views.Utils
{
    /** Convert manikin type values to localized names */
    public class DummyTypeConverter : IValueConverter
    {
        private const string Eng = "ENG";
        
        private Dictionary<ManekenType, string> translations;

        public DummyTypeConverter()
        {
            translations = new Dictionary<ManekenType, string>
            {
                [ManekenType.Adult] = "Взрослый",
                [ManekenType.Child] = "Ребёнок"
            };
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is cast directly, so it must be a DummyTypeConverterMode, and any mode
            // other than Single treats value as a sequence and returns a lazily mapped one.
            if ((DummyTypeConverterMode) parameter == DummyTypeConverterMode.Single)
            {
                return IsLanguage(Eng) ? value : translations[(ManekenType) value];
            }

            return IsLanguage(Eng)
                ? value
                : ((IEnumerable<ManekenType>) value).Select(e => translations[e]);
        }
             

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack looks up the first entry whose name equals the text, and an unknown name
            // makes First throw InvalidOperationException.
            return IsLanguage(Eng)
                ? value
                : translations.First(t => t.Value == (String) value).Key;
        }
        
        private bool IsLanguage(string lang)=>  CoreConfiguration.Default.Language.Contains(lang);
        
    }
}
