namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The unit an IndicatorPriceUnit is given in.
    /// </summary>
    public enum EMSIndicatorMeasureIn
    {
        /// <summary>
        /// A number of ticks of the instrument.
        /// </summary>
        Ticks,

        /// <summary>
        /// A plain value, in price points or in the units of the indicator it is compared with.
        /// </summary>
        Value,

        /// <summary>
        /// A multiple of the average true range of the bars.
        /// </summary>
        ATRMultiple
    }
}
