/*
 * Six relations between two values: equality, inequality and the four orderings.
 */
namespace Bravora.UI.Views.Utils
{
    public enum Comparison
    {
        Equal,
        NotEqual,
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual
    }
}
