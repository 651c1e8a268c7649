// Stand-in for the trading platform's display-name attribute (not the platform itself): the name a property grid shows for a member.
namespace NinjaTrader.Gui.Design
{
    /// <summary>The name a property grid shows for a member.</summary>
    public class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        /// <summary>Creates the attribute with the name to show.</summary>
        public DisplayNameAttribute(string name)
            : base(name)
        {
        }

        /// <summary>The name shown (same as DisplayName).</summary>
        public string Name
        {
            get { return DisplayName; }
        }
    }
}
