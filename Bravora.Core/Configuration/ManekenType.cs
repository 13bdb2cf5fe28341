/*
 * Names the two device variants, Adult and Child.
 */
namespace Bravora.Core.Configuration
{
    public enum ManekenType
    {
        Adult,
        Child
    }
}
