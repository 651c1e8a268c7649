using System.ComponentModel;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The data a selectable-data solver reads. SwingLeg and LinRegChannel are other names some
    /// solvers use for Swings and LinRegSlope; the first name of a value is the one written to
    /// template files.
    /// </summary>
    public enum ESelectableData
    {
        /// <summary>
        /// A plot of an indicator the user chooses.
        /// </summary>
        UserIndicator = 0,

        /// <summary>
        /// The closes of the solver's bars.
        /// </summary>
        Close = 1,

        /// <summary>
        /// The volumes of the solver's bars.
        /// </summary>
        Volume = 2,

        /// <summary>
        /// A fixed value.
        /// </summary>
        AbsoluteValue = 3,

        /// <summary>
        /// Swing tops or bottoms.
        /// </summary>
        Swings = 4,

        /// <summary>
        /// A band of the linear regression channel.
        /// </summary>
        LinReg = 5,

        /// <summary>
        /// The slope of the linear regression line.
        /// </summary>
        LinRegSlope = 6,

        /// <summary>
        /// Same as Swings.
        /// </summary>
        [Browsable(false)]
        SwingLeg = Swings,

        /// <summary>
        /// Same as LinRegSlope.
        /// </summary>
        [Browsable(false)]
        LinRegChannel = LinRegSlope
    }

    /// <summary>
    /// Which band of the linear regression channel is read.
    /// </summary>
    public enum ESelectableLinRegChannel
    {
        Upper,
        Middle,
        Lower
    }

    /// <summary>
    /// Whether swing tops or swing bottoms are read.
    /// </summary>
    public enum ESelectableSwingTopBottom
    {
        Tops,
        Bottoms
    }

    /// <summary>
    /// Whether the widest or the tightest of the last swings is read.
    /// </summary>
    public enum ESelectableSwingWideTight
    {
        Widest,
        Tightest
    }
}
