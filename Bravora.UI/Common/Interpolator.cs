/*
 * Inserts extra chart points wherever a sample falls sharply from the one before it, so the drawn
 * line steps down through intermediate values. Input points are kept in order. When compression or
 * volume fell by at least 10, two points are added before the current point, at one and two thirds
 * of the time gap. Pace, and any value that didn't fall, are carried over from the earlier point.
 */
using System.Collections.Generic;
using System.Linq;
using Bravora.UI.ViewModels;

namespace Bravora.UI.Common
{
    public static class Interpolator
    {
        /// <summary>
        /// Empty input gives an empty list, and the result is always a new list.
        /// </summary>
        public static List<ChartDataModel> Interpolate(IEnumerable<ChartDataModel> data)
        {
            var interpolated = new List<ChartDataModel>();

            foreach (var point in data)
            {
                if (interpolated.Count == 0)
                {
                    interpolated.Add(point);
                    continue;
                }
                
                // This is always the previous input point, because that point is appended after
                // any inserted ones.
                var last = interpolated.Last();
                // The differences are earlier minus current, so a drop is positive and a rise is
                // negative; only drops of 10 or more reach a branch below.
                var diffComp = last.Compression - point.Compression;
                var diffVol = last.Volume - point.Volume;
                var timeDiff = point.Time - last.Time;

                // Example: last compression 40 at 0 ms and point 10 at 300 ms, with volume
                // unchanged. diffComp is 30, giving points with compression 30 at 100 ms and 20 at
                // 200 ms, both keeping the earlier volume.
                if (diffComp >= 10.0 && diffVol < 10.0)
                {
                    interpolated.AddRange(new[]
                    {
                        new ChartDataModel()
                        {
                            Compression = diffComp > 0 ? last.Compression - diffComp/3 : last.Compression + diffComp/3,
                            Time = last.Time.AddMilliseconds(timeDiff.TotalMilliseconds / 3),
                            Volume = last.Volume,
                            Pace = last.Pace
                        },
                        new ChartDataModel()
                        {
                            Compression = diffComp > 0 ? last.Compression - diffComp*2/3 : last.Compression + diffComp*2/3,
                            Time = last.Time.AddMilliseconds(timeDiff.TotalMilliseconds*2 / 3),
                            Volume = last.Volume,
                            Pace = last.Pace
                        }
                    });
                }
                else if (diffVol >= 10.0 && diffComp < 10.0)
                {
                    // Volume-only drop: the same thirds are applied to volume while compression
                    // stays at the earlier value.
                    interpolated.AddRange(new []
                    {
                        new ChartDataModel()
                        {
                            Compression = last.Compression,
                            Time = last.Time.AddMilliseconds(timeDiff.TotalMilliseconds / 3),
                            Volume = diffVol > 0 ? last.Volume - diffVol / 3 : last.Volume + diffVol / 3,
                            Pace = last.Pace
                        },
                        new ChartDataModel()
                        {
                            Compression = last.Compression,
                            Time = last.Time.AddMilliseconds(timeDiff.TotalMilliseconds*2 / 3),
                            Volume = diffVol > 0 ? last.Volume - diffVol*2 / 3 : last.Volume + diffVol*2 / 3,
                            Pace = last.Pace
                        }
                    });
                }
                else if(diffVol >= 10.0 && diffComp >= 10.0)
                {
                    // Both values fell by 10 or more, so both are stepped by thirds together.
                    interpolated.AddRange(new[]
                    {
                        new ChartDataModel()
                        {
                            Compression = diffComp > 0 ? last.Compression - diffComp/3 : last.Compression + diffComp/3,
                            Time = last.Time.AddMilliseconds(timeDiff.TotalMilliseconds / 3),
                            Volume = diffVol > 0 ? last.Volume - diffVol / 3 : last.Volume + diffVol / 3,
                            Pace = last.Pace
                        },
                        new ChartDataModel()
                        {
                            Compression = diffComp > 0 ? last.Compression - diffComp*2/3 : last.Compression + diffComp*2/3,
                            Time = last.Time.AddMilliseconds(timeDiff.TotalMilliseconds*2/3),
                            Volume = diffVol > 0 ? last.Volume - diffVol*2 / 3 : last.Volume + diffVol*2 / 3,
                            Pace = last.Pace
                        }
                    });
                }

                // The original point always follows its inserted points.
                interpolated.Add(point);
            }

            return interpolated;
        }
    }
}
