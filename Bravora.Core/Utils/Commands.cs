/// <summary>
/// Describe commands for controlling from Mcu
/// </summary>

namespace Bravora.Core.Utils
{
    /// <summary>
    /// Each value is sent as the second byte of a 0xB1 control packet.
    /// </summary>
    public enum Commands
    {
        Start = 0x51,
        Stop = 0x50,
        DummyAlive = 0x55,
        DummyDead = 0x66,
        CHILD = 0x56,
        ADULT = 0x57,
        StartExam = 0x5C,
        Connection = 0x5F,
        Disconnection = 0x6F
    }
}
