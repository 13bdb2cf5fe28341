/*
 * Value converter that compares a bound value with the binding's ConverterParameter and returns a
 * bool, using the operator set in OperatorType. Both arguments are cast to IComparable and
 * compared with the value's CompareTo, so the parameter must be of a type the value can compare
 * with; a string parameter against an int value, for example, makes CompareTo throw. ConvertBack
 * is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Bravora.UI.Views.Utils
{
   public class ComparisonConverter : IValueConverter 
    { 
        public Comparison? OperatorType { get; set; } 
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
        { 
            IComparable c = (IComparable)value; 
            IComparable p = (IComparable)parameter; 
            return Compare(c,p); 
        } 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) 
        { 
            throw new NotSupportedException(); 
        } 
        private bool Compare(IComparable leftOperand, IComparable rightOperand) 
        { 
            var result = false; 
            // With a value of 5 and a parameter of 3, CompareTo is positive, so GreaterThan,
            // GreaterThanOrEqual and NotEqual return true and the other three return false.
            var comparison = leftOperand.CompareTo(rightOperand); 
            // An unset OperatorType throws ArgumentNullException instead of returning false.
            if (OperatorType != null) 
                switch (OperatorType) 
                { 
                    case Comparison.Equal: 
                        result = (comparison == 0); 
                        break; 
                    case Comparison.GreaterThan: 
                        result = (comparison > 0); 
                        break; 
                    case Comparison.GreaterThanOrEqual: 
                        result = (comparison >= 0); 
                        break; 
                    case Comparison.LessThan: 
                        result = (comparison < 0); 
                        break; 
                    case Comparison.LessThanOrEqual: 
                        result = (comparison <= 0); 
                        break; 
                    case Comparison.NotEqual: 
                        result = (comparison != 0); 
                        break; 
                } 
            else 
                throw new ArgumentNullException("OperatorType"); 
            return result; 
        }
        
    }
}
