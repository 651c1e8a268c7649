// Stand-in for the trading platform's instrument and connection types (not the platform itself):
// only what the add-on reads.
namespace NinjaTrader.Cbi
{
    /// <summary>
    /// A traded instrument, known by its full name.
    /// </summary>
    public class Instrument
    {
        public Instrument(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        /// <summary>
        /// The key the add-on files the instrument under; here its full name.
        /// </summary>
        public string Id => FullName;
    }

    /// <summary>
    /// Where market data comes from: the stand-in reads recorded bars, which it plays back.
    /// </summary>
    public enum Provider
    {
        Simulator,
        Playback
    }

    public class Options
    {
        public Provider Provider { get; set; } = Provider.Playback;
    }

    public class Connection
    {
        public Options Options { get; } = new Options();
    }
}
