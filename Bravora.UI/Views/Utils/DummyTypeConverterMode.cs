/*
 * Two modes, single and multiple, for a type converter.
 */
namespace Bravora.UI.Views.Utils
{
    public enum DummyTypeConverterMode
    {
        Single,
        Multiple
    }
}
