using System;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// A series of flags (such as signals), one slot per bar of the hosting indicator, indexed
    /// bars ago. A slot holds no value until one is set, and again after Reset. Dispose releases
    /// the series.
    /// </summary>
    public interface IOutputBoolSeries : IDisposable
    {
        bool this[int barsAgo] { get; set; }

        /// <summary>
        /// True when the slot bars ago holds a value.
        /// </summary>
        bool ContainsValue(int barsAgo);

        /// <summary>
        /// The number of bars the series spans so far.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Clears the slot bars ago.
        /// </summary>
        void Reset(int barsAgo);
    }
}
