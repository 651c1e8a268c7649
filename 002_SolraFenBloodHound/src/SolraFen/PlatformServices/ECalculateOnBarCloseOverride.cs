using System.ComponentModel;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// How a timeframe sets the calculate-on-bar-close setting of the solvers on it. Inherit and
    /// Enabled are other names for Strategy and Always; the first name of a value is the one
    /// written to template files.
    /// </summary>
    public enum ECalculateOnBarCloseOverride
    {
        /// <summary>
        /// Leaves each solver's own setting as it is.
        /// </summary>
        [Description("Leave each solver's own setting")]
        Never = 0,

        /// <summary>
        /// Solvers follow the hosting indicator's (or strategy's) setting.
        /// </summary>
        [Description("Follow the indicator's or strategy's setting")]
        Strategy = 1,

        /// <summary>
        /// Solvers always calculate once per closed bar.
        /// </summary>
        [Description("Always calculate on bar close")]
        Always = 2,

        /// <summary>
        /// Same as Strategy.
        /// </summary>
        [Browsable(false)]
        Inherit = Strategy,

        /// <summary>
        /// Same as Always.
        /// </summary>
        [Browsable(false)]
        Enabled = Always
    }
}
