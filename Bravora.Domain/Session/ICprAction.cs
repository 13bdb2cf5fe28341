/*
 * Contract for a CPR action that takes samples and can end itself.
 */
using System.Collections.Generic;

namespace Bravora.Domain.Session
{
    public interface ICprAction
    {
        bool IsEnded { get; }
        IEnumerable<ManekenData> Data { get; }
        ICprAction AddData(ManekenData manekenData);
    }
}
