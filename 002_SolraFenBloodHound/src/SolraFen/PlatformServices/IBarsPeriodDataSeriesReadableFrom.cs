namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Marks a data series kept on one bars period that can be read from another one (such as
    /// the chart's own series). It adds no members.
    /// </summary>
    public interface IBarsPeriodDataSeriesReadableFrom
    {
    }
}
