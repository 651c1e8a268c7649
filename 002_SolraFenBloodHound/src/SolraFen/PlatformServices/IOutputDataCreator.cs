namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Creates the series that nodes write their output to, kept on the hosting indicator's bars.
    /// </summary>
    public interface IOutputDataCreator
    {
        IOutputDataSeries CreateDataSeries();
        IOutputBoolSeries CreateBoolSeries();
    }
}
