/*
 * Groups samples into one CPR cycle of actions (inactivity, compressions, ventilations). Each
 * cycle starts with an Inactivity. Every sample goes to the last action, and any action that
 * action returns is appended. A cycle closes when a compression sample arrives after at least one
 * ventilation. The closing sample becomes the first data of a new Cycle, which AddData returns to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bravora.Domain.Session
{
    public class Cycle
    {
        private readonly int compressionCount;
        private readonly int ventilationCount;
        private readonly List<ICprAction> cprActions;

        public IEnumerable<ICprAction> CprActions { get => cprActions; }
        public IEnumerable<Compression> Compressions => this.CprActions.Where(action => action is Compression).Cast<Compression>();
        public IEnumerable<Ventilation> Ventilation => this.CprActions.Where(action => action is Ventilation).Cast<Ventilation>();
        public IEnumerable<Inactivity> Inactivity => this.CprActions.Where(action => action is Inactivity).Cast<Inactivity>();

        public Cycle(int compressionCount, int ventilationCount)
        {
            cprActions = new List<ICprAction>
                         {
                            new Inactivity()
                         };

            this.compressionCount = compressionCount;
            this.ventilationCount = ventilationCount;
        }

        /// <summary>
        /// Returns null while the cycle continues. The returned new cycle has already consumed the
        /// sample, so the caller must not feed it again.
        /// </summary>
        public Cycle AddData(ManekenData manekenData)
        {
            if (IsCycleEnded(manekenData))
            {
                var newCycle = new Cycle(this.compressionCount, this.ventilationCount);
                newCycle.AddData(manekenData);
                return newCycle;
            }

            var newAction = this.cprActions.Last().AddData(manekenData);

            if (newAction != null)
            {
                cprActions.Add(newAction);
            }

            return null;
        }

        private bool IsCycleEnded(ManekenData manekenData)
        {
            // Example: inactivity, compressions, a ventilation, then a sample with Compression 15
            // ends the cycle. Samples with Compression 0 never end it.
            return this.cprActions.Count(action => action is Ventilation) != 0 && manekenData.Compression != 0;
        }
     }
}
