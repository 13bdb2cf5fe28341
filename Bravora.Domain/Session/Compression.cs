/*
 * Splits a stream of compression samples into one press-and-release stroke, acting as a two-state
 * machine held in currentState. The Pressure state collects samples while the value does not fall;
 * the first fall records the peak as Depth and switches to Depressure. Depressure collects the
 * falling samples until the value rises again or reaches zero. At that point the stroke is marked
 * ended and AddData returns the next action (a new Compression or an Inactivity). The caller must
 * append that action and send later samples to it. While the stroke continues, AddData returns
 * null.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Bravora.Domain.Utils;

namespace Bravora.Domain.Session
{
    public class Compression : ICprAction
    {
        private readonly List<ManekenData> data;
        /// <summary>
        /// Points at Pressure or Depressure; AddData forwards every sample to whichever one it
        /// holds.
        /// </summary>
        private Func<ManekenData, ICprAction> currentState;
        public bool IsEnded { get; private set; }

        public IEnumerable<ManekenData> Data { get => data; }
        public int Depth { get; private set; }
        public int Release { get; private set; }

        public Compression()
        {
            this.data = new List<ManekenData>(100);
            currentState = Pressure;
        }

        /// <summary>
        /// Replays the given samples through AddData so the state machine runs as it would live.
        /// Any follow-on action returned along the way is not kept.
        /// </summary>
        public Compression(IEnumerable<ManekenData> data)
        {
            this.data = new List<ManekenData>();
            currentState = Pressure;

            foreach (var manekenData in data)
            {
                AddData(manekenData);
            }
        }

        public ICprAction AddData(ManekenData manekenData)
        {
            return currentState(manekenData); 
        }

        /// <summary>
        /// Example: 10, 30, 50, then 40 gives Depth 50. The 40 is then handled by Depressure, so no
        /// sample is dropped at the switch.
        /// </summary>
        private ICprAction Pressure(ManekenData manekenData)
        {
            if (this.data.NotEmpty() && manekenData.Compression < this.data.Last().Compression)
            {
                this.currentState = Depressure;
                Depth = this.data.Last().Compression;

                return currentState(manekenData);
            }

            this.data.Add(manekenData);
            return null;
        }

        /// <summary>
        /// Continuing the example, 20 and then 25 gives Release 20. The 25 is not stored here; it
        /// seeds the next Compression. The rise check comes before the zero check, so a sample that
        /// is both higher and zero cannot occur, and a zero ends the stroke into Inactivity.
        /// </summary>
        private ICprAction Depressure(ManekenData manekenData)
        {
            if (this.data.NotEmpty())
            {
                if (manekenData.Compression > this.data.Last().Compression)
                {
                    Release = this.data.Last().Compression;
                    IsEnded = true;

                    var newCompression = new Compression();
                    newCompression.AddData(manekenData);

                    return newCompression;
                }

                if (manekenData.Compression == 0)
                {
                    this.data.Add(manekenData);
                    IsEnded = true;

                    return new Inactivity();
                }
            }

            this.data.Add(manekenData);
            return null;
        }
        
    }
}
