/*
 * Network settings nested in the configuration file: a list of serial port names, an IP address
 * and a port, 4001 by default.
 */
using Newtonsoft.Json;

namespace Bravora.Core.Configuration
{
    public class NetworkConfiguration
    {
        [JsonProperty("Исключения имен компорта")]
        public string[] SerialPortName { get; set; } = { "COM1" };

        [JsonProperty("Ip адрес")]
        public string Ip { get; set; } = "127.0.0.1";

        [JsonProperty("Порт")]
        public int Port { get; set; } = 4001;
    }
}
