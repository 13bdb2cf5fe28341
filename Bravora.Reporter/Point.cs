/*
 * Integer chart point: x is milliseconds from session start, y the sample value.
 */
namespace Bravora.Reporter
{
    class Point
    {
        public int x { get; set; }
        public int y { get; set; }
    }
}
