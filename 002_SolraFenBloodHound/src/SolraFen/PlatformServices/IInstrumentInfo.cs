namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Price facts of the instrument behind each bars series.
    /// </summary>
    public interface IInstrumentInfo
    {
        /// <summary>
        /// The value rounded to the nearest multiple of the tick size of the series' instrument.
        /// </summary>
        double Round2TickSize(int barsIndex, double value);

        /// <summary>
        /// The tick size (smallest price step) of the series' instrument.
        /// </summary>
        double GetTickSize(int barsIndex);
    }
}
