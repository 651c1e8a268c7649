using System;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The settings of one data input of a selectable-data solver: the fixed value, the user's
    /// indicator and its displacement, the swing settings and the regression channel settings.
    /// Each data type reads only its own.
    /// </summary>
    public class IndicatorParams : ICloneable, IDisposable
    {
        private double _dAbsoluteVal;
        private int _iIndicatorDisplacement;
        private int _iLinRegChannelPeriod = 35;
        private double _dLinRegChannelWidthDev = 2.0;
        private ESelectableLinRegChannel _eLongLinRegChannel = ESelectableLinRegChannel.Middle;
        private ESelectableLinRegChannel _eShortLinRegChannel = ESelectableLinRegChannel.Middle;
        private ESelectableSwingTopBottom _eLongSwingTopBottom = ESelectableSwingTopBottom.Bottoms;
        private ESelectableSwingTopBottom _eShortSwingTopBottom = ESelectableSwingTopBottom.Tops;
        private ESelectableSwingWideTight _eLongSwingWideTight = ESelectableSwingWideTight.Widest;
        private ESelectableSwingWideTight _eShortSwingWideTight = ESelectableSwingWideTight.Widest;
        private int _iSwingNumberOf = 3;
        private double _dSwingPercentDistance;
        private int _iSwingStrength = 3;
        private UserSelectedIndicator _userSelectedIndicator = new UserSelectedIndicator();

        public IndicatorParams()
        {
        }

        /// <summary>
        /// The fixed value read by the AbsoluteValue data type.
        /// </summary>
        public double AbsoluteVal
        {
            get { return _dAbsoluteVal; }
            set { _dAbsoluteVal = value; }
        }

        /// <summary>
        /// How many bars back the user's indicator is read.
        /// </summary>
        public int IndicatorDisplacement
        {
            get { return _iIndicatorDisplacement; }
            set { _iIndicatorDisplacement = Math.Max(0, value); }
        }

        /// <summary>
        /// The number of bars of the regression channel.
        /// </summary>
        public int LinRegChannelPeriod
        {
            get { return _iLinRegChannelPeriod; }
            set { _iLinRegChannelPeriod = Math.Max(1, value); }
        }

        /// <summary>
        /// The distance of the channel's bands from its middle, in standard deviations.
        /// </summary>
        public double LinRegChannelWidthDev
        {
            get { return _dLinRegChannelWidthDev; }
            set { _dLinRegChannelWidthDev = value; }
        }

        public ESelectableLinRegChannel LongLinRegChannel
        {
            get { return _eLongLinRegChannel; }
            set { _eLongLinRegChannel = value; }
        }

        public ESelectableLinRegChannel ShortLinRegChannel
        {
            get { return _eShortLinRegChannel; }
            set { _eShortLinRegChannel = value; }
        }

        public ESelectableSwingTopBottom LongSwingTopBottom
        {
            get { return _eLongSwingTopBottom; }
            set { _eLongSwingTopBottom = value; }
        }

        public ESelectableSwingTopBottom ShortSwingTopBottom
        {
            get { return _eShortSwingTopBottom; }
            set { _eShortSwingTopBottom = value; }
        }

        public ESelectableSwingWideTight LongSwingWideTight
        {
            get { return _eLongSwingWideTight; }
            set { _eLongSwingWideTight = value; }
        }

        public ESelectableSwingWideTight ShortSwingWideTight
        {
            get { return _eShortSwingWideTight; }
            set { _eShortSwingWideTight = value; }
        }

        /// <summary>
        /// The number of past swings the widest or tightest is chosen from.
        /// </summary>
        public int SwingNumberOf
        {
            get { return _iSwingNumberOf; }
            set { _iSwingNumberOf = Math.Max(1, value); }
        }

        /// <summary>
        /// How far into the swing the point lies, in percent of its length.
        /// </summary>
        public double SwingPercentDistance
        {
            get { return _dSwingPercentDistance; }
            set { _dSwingPercentDistance = value; }
        }

        /// <summary>
        /// The swing sensitivity: the higher, the less the swings follow small price moves.
        /// </summary>
        public int SwingStrength
        {
            get { return _iSwingStrength; }
            set { _iSwingStrength = Math.Max(1, value); }
        }

        /// <summary>
        /// The user's indicator; never null unless set so.
        /// </summary>
        public UserSelectedIndicator UserSelectedIndicator
        {
            get { return _userSelectedIndicator; }
            set { _userSelectedIndicator = value; }
        }

        /// <summary>
        /// A copy with its own copy of the user's indicator.
        /// </summary>
        public object Clone()
        {
            var copy = (IndicatorParams)MemberwiseClone();
            if (_userSelectedIndicator != null)
                copy._userSelectedIndicator = (UserSelectedIndicator)_userSelectedIndicator.Clone();
            return copy;
        }

        /// <summary>
        /// Releases the user's indicator.
        /// </summary>
        public void Dispose()
        {
            if (_userSelectedIndicator != null)
                _userSelectedIndicator.Dispose();
        }
    }
}
