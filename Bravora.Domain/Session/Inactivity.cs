/*
 * Collects samples with neither compression nor ventilation. When a sample shows activity, it
 * marks itself ended and returns a new Compression or Ventilation seeded with that sample.
 * Compression is checked first, so a sample with both values nonzero starts a Compression. The
 * triggering sample is not stored here.
 */
using System.Collections.Generic;

namespace Bravora.Domain.Session
{
    public class Inactivity : ICprAction
    {
        private readonly List<ManekenData> data;
        public bool IsEnded { get; private set; }

        public IEnumerable<ManekenData> Data { get => data; }

        public Inactivity()
        {
            this.data = new List<ManekenData>();
        }

        public Inactivity(IEnumerable<ManekenData> manekenDatas)
        {
            this.data = new List<ManekenData>();

            foreach (var manekenData in manekenDatas)
            {
                AddData(manekenData);
            }
        }

        public ICprAction AddData(ManekenData manekenData)
        {
            if (manekenData.Compression != 0)
            {
                this.IsEnded = true;
                return new Compression(new []{manekenData});
            }

            if (manekenData.Ventilation != 0)
            {
                this.IsEnded = true;
                return new Ventilation(new []{manekenData});
            }

            this.data.Add(manekenData);

            return null;
        }
    }
}
