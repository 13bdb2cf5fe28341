/*
 * Holds one chart sample: a time stamped with compression, volume and pace values.
 */
using System;

namespace Bravora.UI.ViewModels
{
    public class ChartDataModel
    {
        public DateTime Time { get; set; }
        public double Compression { get; set; }
        public double Volume { get; set; }
        public double Pace { get; set; }
    }
}
