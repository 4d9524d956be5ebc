/*
 * Read-only indexed sequence with an element indexer, a length, and enumeration.
 */
using System.Collections.Generic;

namespace Norrano.Collections
{
    public interface IReadOnlyArray<T> : IEnumerable<T>
    {
        T this[int index]
        { get; }

        int Length
        { get; }
    }
}
