/*
 * Collects consecutive nonzero ventilation samples as one breath. AddData returns null to keep
 * collecting, or sets IsEnded and returns the next action: an Inactivity on a zero reading, or a
 * new Ventilation seeded with a sample that rises again after the peak.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bravora.Domain.Utils;

namespace Bravora.Domain.Session
{
    public class Ventilation : ICprAction
    {
        private readonly List<ManekenData> data;
        public int Volume => data.Any() ? data.Max(c => c.Ventilation) : 0;
        public float Rate => data.Any() ? data.Max(c => c.VentilationRate) : 0;

        public bool IsEnded
        {
            get;
            private set;
        }

        public IEnumerable<ManekenData> Data => data;

        public Ventilation()
        {
            data = new List<ManekenData>(300);
        }

        public Ventilation(IEnumerable<ManekenData> data)
        {
            this.data = new List<ManekenData>(300);
            foreach (var d in data)
            {
                AddData(d);
            }
        }

        public ICprAction AddData(ManekenData manekenData)
        {
            if (manekenData.Ventilation == 0)
            {
                // Zero readings within 500 ms of this breath's first sample are dropped and not
                // stored; an empty breath ends at once.
                if (data.NotEmpty() && manekenData.DateTime - Data.First().DateTime < TimeSpan.FromMilliseconds(500))
                    return null;

                IsEnded = true;
                return new Inactivity();
            }

            // A reading that rises again after falling from the peak starts a new breath. For
            // example, with a peak of 600 and a last reading of 500, a reading of 550 at 700 ms
            // ends this breath.
            if (Volume > manekenData.Ventilation && manekenData.Ventilation > Data.Last().Ventilation)
            {
                if (data.NotEmpty() && manekenData.DateTime - Data.First().DateTime < TimeSpan.FromMilliseconds(500))
                {
                    data.Add(manekenData);
                    return null;
                }

                IsEnded = true;
                return new Ventilation(new[] {manekenData});
            }

            data.Add(manekenData);
            return null;
        }
    }
}
