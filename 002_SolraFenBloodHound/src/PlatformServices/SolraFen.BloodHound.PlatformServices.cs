/*
 * Declares the host services a solver calls: creating bool, double and int series, reading another
 * solver's output by solver ID and market direction, requesting a bar series index and logging.
 */
namespace SolraFen.BloodHound.PlatformServices
{
    public interface IBloodHound
    {
        /// <summary>
        /// Set, Get and Clear share one integer ID key, so an exception stored under an ID is read
        /// and removed through that same ID.
        /// </summary>
        void ClearRecoverableException(int iID);
        NinjaTrader.Data.BoolSeries CreateBoolSeries();
        NinjaTrader.Data.DataSeries CreateDataSeries();
        NinjaTrader.Data.IntSeries CreateIntSeries();
        BloodHoundRecoverableException GetRecoverableException(int iID);
        NinjaTrader.Data.DataSeries GetSolverDataSeries(int iSolverID, NinjaTrader.Cbi.MarketPosition direction);
        double GetSolverValue(int iSolverID, NinjaTrader.Cbi.MarketPosition direction, int iBarsAgo);
        void Log(string message, NinjaTrader.Cbi.LogLevel level);
        int ReqBarsIndex(SolraFen.PlatformServices.SolverBarsPeriod req);
        void SetRecoverableException(int iID, BloodHoundRecoverableException exception);
    }
}
