/*
 * Scores how well an indicator's slope, and the way that slope is changing, agrees with a long or
 * short position. Each state gets its own slope series and slope-description series.
 * OnCalculateValue fills in the slope for the current bar, compares it with the two previous
 * slopes, records a slope class and returns one of six configurable outputs. When the selected
 * data is the linear-regression channel, the source becomes a LinRegSlope indicator and the
 * channel-only settings are hidden. Clones carry the six outputs across.
 */
namespace SolraFen.BloodHound
{
  using System.ComponentModel;
  using SolraFen.Indicators;
  using SolraFen.PlatformServices;
  using SolraFen.Utils;
  using SolraFen.Utils.Reflection;
  using NinjaTrader.Data;
  using NinjaTrader.Cbi;
  using NinjaTrader.Gui.Chart;
  using NinjaTrader.Indicator;

  #region SelectableConfidenceSolver_IndicatorChangeInSlope
  [System.ComponentModel.DescriptionAttribute("Analyses the change in slope (acceleration), allowing you to determine if the slope is turning in your direction or not.")]
  [ConfidenceSolverType(EConfidenceSolvers.IndicatorChangeInSlope)]
  [System.ComponentModel.DisplayNameAttribute("Indicator Change In Slope")]
  public class IndicatorChangeInSlope : SelectableDataSolver
  {
    #region private backing stores
    /// <summary>
    /// The defaults mirror each other: in-direction outputs run 1, 0.66, 0.33 from strong to
    /// greatly turning, and opposite-direction outputs run 0, 0.33, 0.66, so one slope class gives
    /// a long and a short complementary scores.
    /// </summary>
    private double _dValueInDirectionButGreatlyTurning = 0.33;
    private double _dValueInDirectionButTurning = 0.66;
    private double _dValueStrongInDirection = 1;
    private double _dValueOppositeDirectionButGreatlyTurning = 0.66;
    private double _dValueOppositeDirectionButTurning = 0.33;
    private double _dValueStrongInOppositeDirection = 0;

    /// <summary>
    /// The sign gives the slope side (positive rising, negative falling) and the size gives how it
    /// is moving: 3 for still moving away from zero, 2 for turning, 1 for greatly turning.
    /// OnCalculateValue never writes Unknown.
    /// </summary>
    public enum ESlopeDescription
    {
      FallFastIncr = -1,
      FallIncr = -2,
      Falling = -3,
      RiseDecr = 2,
      RiseFastDecr = 1,
      Rising = 3,
      Unknown = 0
    }

    /// <summary>
    /// The base Data is copied through its constructor, plus the two series OnCalculateValue writes
    /// on each bar; it reads earlier slopes back out of Slope, so these series must persist between
    /// calls.
    /// </summary>
    protected class ChData : Data
    {
      public IntSeries SlopeDescr;
      public DataSeries Slope;

      public ChData(Data orig, DataSeries slope, IntSeries slopeDescr)
        : base(orig)
      {
        SlopeDescr = slopeDescr;
        Slope = slope;
      }
    }

    /// <summary />
    protected override IndicatorBase IndicatorFromDataType(IIndicatorServices parent,
      MarketPosition direction, ESelectableData datatype, IndicatorParams p)
    {
      // A linear-regression channel selection is served by LinRegSlope over LinRegChannelPeriod,
      // so the series read later is already a slope.
      if (DataType == ESelectableData.LinRegChannel) 
        return NinjaTraderIndicators.LinRegSlope(parent, ID, Bars(parent), p.LinRegChannelPeriod);
      return base.IndicatorFromDataType(parent, direction, datatype, p);
    }
    #endregion

    #region CloneAndPropertyCopy Overrides
    /// <summary />
    protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
    {
      // The base clone copies the inherited settings; the six outputs are then copied through
      // their properties.
      var clone = base.MemberwiseClone(s) as IndicatorChangeInSlope;
      clone.ValueStrongInDirection = ValueStrongInDirection;
      clone.ValueInDirectionButTurning = ValueInDirectionButTurning;
      clone.ValueInDirectionButGreatlyTurning = ValueInDirectionButGreatlyTurning;
      clone.ValueStrongInOppositeDirection = ValueStrongInOppositeDirection;
      clone.ValueOppositeDirectionButTurning = ValueOppositeDirectionButTurning;
      clone.ValueOppositeDirectionButGreatlyTurning = ValueOppositeDirectionButGreatlyTurning;
      return clone;
    }
    #endregion

    /// <summary />
    protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
    {
      base.ModifyPropertyCollection(col);
      // The slope source reads only LinRegChannelPeriod, so the channel width and the long and
      // short channel settings are removed from the property grid in that mode.
      if (DataType == ESelectableData.LinRegChannel)
      {
        col.Remove("LinRegChannelWidthDev");
        col.Remove("ShortLinRegChannel");
        col.Remove("LongLinRegChannel");
      }
    }

    private bool IsValueAboveMaxThreshold(double p)
    {
      bool bRes = false;
      return bRes;
    }

    private bool IsValueBelowMinThreshold(double p)
    {
      bool bRes = false;
      return bRes;
    }

    #region Properties

    #region ConfidenceGroup_IndicatorChangeInSlope
    [System.ComponentModel.Description("Value when the slope is strongly in the same direction.")]
    [System.ComponentModel.DisplayName("1) Strong In Direction")]
    [NinjaTrader.Data.GridCategory("Output")]
    public double ValueStrongInDirection
    {
      get { return _dValueStrongInDirection; }
      set { _dValueStrongInDirection = value; }
    }

    [System.ComponentModel.Description("Value when the slope is in the same direction but turning.")]
    [NinjaTrader.Data.GridCategory("Output")]
    [System.ComponentModel.DisplayName("2) In Direction But Turning")]
    public double ValueInDirectionButTurning
    {
      get { return _dValueInDirectionButTurning; }
      set { _dValueInDirectionButTurning = value; }
    }

    [System.ComponentModel.Description("Value when the slope is in the same direction but turning severely.")]
    [NinjaTrader.Data.GridCategory("Output")]
    [System.ComponentModel.DisplayName("3) In Direction But Greatly Turning")]
    public double ValueInDirectionButGreatlyTurning
    {
      get { return _dValueInDirectionButGreatlyTurning; }
      set { _dValueInDirectionButGreatlyTurning = value; }
    }

    [System.ComponentModel.Description("Value when the slope is in the opposite direction but turning severely.")]
    [NinjaTrader.Data.GridCategory("Output")]
    [System.ComponentModel.DisplayName("4) Opposite Direction But Greatly Turning")]
    public double ValueOppositeDirectionButGreatlyTurning
    {
      get { return _dValueOppositeDirectionButGreatlyTurning; }
      set { _dValueOppositeDirectionButGreatlyTurning = value; }
    }

    [System.ComponentModel.Description("Value when the slope is in the opposite direction but turning.")]
    [NinjaTrader.Data.GridCategory("Output")]
    [System.ComponentModel.DisplayName("5) Opposite Direction But Turning")]
    public double ValueOppositeDirectionButTurning
    {
      get { return _dValueOppositeDirectionButTurning; }
      set { _dValueOppositeDirectionButTurning = value; }
    }

    [System.ComponentModel.Description("Value when the slope is in the opposite direction but turning.")]
    [NinjaTrader.Data.GridCategory("Output")]
    [System.ComponentModel.DisplayName("6) Strong In Opposite Direction")]
    public double ValueStrongInOppositeDirection
    {
      get { return _dValueStrongInOppositeDirection; }
      set { _dValueStrongInOppositeDirection = value; }
    }
    #endregion

    #endregion

    #region Events

    #region ConfidenceEvents_IndicatorChangeInSlope
    protected override object OnCreateStateData(IIndicatorServices parent)
    {
      // Builds the base state first and wraps it, so every state owns its own slope and
      // description series.
      return new ChData((Data)base.OnCreateStateData(parent), this.CreateDataSeries(parent), CreateIntSeries(parent));
    }

    /// <summary />
    protected override IDataSeries ValueFromDataType(IIndicatorServices parent,
      MarketPosition direction, ESelectableData datatype, IndicatorParams p)
    {
      // Matches IndicatorFromDataType so the value series read in OnCalculateValue is the slope
      // itself.
      if (DataType == ESelectableData.LinRegChannel)
        return NinjaTraderIndicators.LinRegSlope(parent, ID, Bars(parent), p.LinRegChannelPeriod);
      return base.ValueFromDataType(parent, direction, datatype, p);
    }
    #endregion

    #region ConfidenceGroup1_IndicatorChangeInSlope
    /// <summary />
    protected override double OnCalculateValue(
      IIndicatorServices parent, object data,
      MarketPosition dir,
      int iBarsIndex, int iBarsAgo,
      BarsPeriodBarsAgo barsago)
    {
      var Data = (ChData)data;
      DataSeries slope = Data.Slope;
      IntSeries slopeDescr = Data.SlopeDescr;
      
      // Setup slope series.
      // The linear regression slope is already a slope, so just use that directly in that case.
      if (DataType == ESelectableData.LinRegChannel)
        slope.Set(iBarsAgo, Value(parent, Data, dir)[iBarsAgo]);
      else
        slope.Set(iBarsAgo, Value(parent, Data, dir)[iBarsAgo] - Value(parent, Data, dir)[iBarsAgo + 1]);

      // The side comes from the current slope. A zero slope takes the side of the previous slope,
      // so 0 after a positive slope counts as rising, and 0 after a negative or zero slope counts
      // as falling.
      bool bInverted = false;
      if (slope[iBarsAgo] > 0)
        bInverted = true;
      else if (slope[iBarsAgo] < 0)
        bInverted = false;
      else
        bInverted = slope[iBarsAgo + 1] > 0;

      if (bInverted)
      {
        // Rising side with the slope shrinking or flat. Example, slopes two back, one back and now
        // of 3, 2, 1: 1 <= 2 and 2 < 3, so the class is RiseFastDecr; a long gets
        // ValueInDirectionButGreatlyTurning (0.33 by default) and a short gets
        // ValueOppositeDirectionButGreatlyTurning (0.66).
        if (slope[iBarsAgo] <= slope[iBarsAgo + 1])
        {
          // Greatly turning is chosen when the slope has dropped on two bars running or has
          // reached zero. A single drop, such as slopes 1, 3, 2, counts only as turning
          // (RiseDecr).
          if (slope[iBarsAgo + 1] < slope[iBarsAgo + 2] || IsValueAboveMaxThreshold(Value(parent, Data, dir)[iBarsAgo]) || (0 == slope[iBarsAgo])) 
          {
            slopeDescr.Set((int)ESlopeDescription.RiseFastDecr);
            if (dir == MarketPosition.Long)
              return ValueInDirectionButGreatlyTurning;
            else if (dir == MarketPosition.Short)
              return ValueOppositeDirectionButGreatlyTurning;
          }
          else
          {
            slopeDescr.Set((int)ESlopeDescription.RiseDecr);
            if (dir == MarketPosition.Long)
              return ValueInDirectionButTurning;
            else if (dir == MarketPosition.Short)
              return ValueOppositeDirectionButTurning;
          }
        }
        else
        {
          // A slope still growing on the rising side scores as strong; a zero slope is sent to
          // greatly turning instead.
          if (!IsValueAboveMaxThreshold(Value(parent, Data, dir)[iBarsAgo]) && (0 != slope[iBarsAgo]))
          {
            slopeDescr.Set((int)ESlopeDescription.Rising);
            if (dir == MarketPosition.Long)
              return ValueStrongInDirection;
            else if (dir == MarketPosition.Short)
              return ValueStrongInOppositeDirection;
          }
          else
          {
            slopeDescr.Set((int)ESlopeDescription.RiseFastDecr);
            if (dir == MarketPosition.Long)
              return ValueInDirectionButGreatlyTurning;
            else if (dir == MarketPosition.Short)
              return ValueOppositeDirectionButGreatlyTurning;
          }
        }

        // Reached only when dir is neither Long nor Short, because each branch above returns for
        // those two.
        return 0;
      }
      else
      {
        // we're decelerating
        if (slope[iBarsAgo] > slope[iBarsAgo + 1])
        {
          // Falling side with the slope climbing back toward zero. Example, slopes of -3, -2, -1
          // (two back, one back, now): -1 > -2, but -2 <= -3 fails, so the class is FallFastIncr
          // and a short gets ValueInDirectionButGreatlyTurning.
          if ((slope[iBarsAgo + 1] <= slope[iBarsAgo + 2]) && (0 != slope[iBarsAgo]) && !IsValueBelowMinThreshold(Value(parent, Data, dir)[iBarsAgo]))
          {
            slopeDescr.Set((int)ESlopeDescription.FallIncr);
            // Unlike the rising side, any dir other than Short, Flat included, gets the
            // opposite-direction outputs on the falling side.
            return (dir == MarketPosition.Short) ? ValueInDirectionButTurning : ValueOppositeDirectionButTurning;
          }
          else
          {
            slopeDescr.Set((int)ESlopeDescription.FallFastIncr);
            return (dir == MarketPosition.Short) ? ValueInDirectionButGreatlyTurning : ValueOppositeDirectionButGreatlyTurning;
          }
        }
        else
        {
          // A slope equal to or below the previous one while negative keeps falling and scores as
          // strong for shorts; a zero slope here goes to greatly turning.
          if (!IsValueBelowMinThreshold(Value(parent, Data, dir)[iBarsAgo]) && (0 != slope[iBarsAgo]))
          {
            slopeDescr.Set((int)ESlopeDescription.Falling);
            //  -3 -- Slope falling but acelerating going down. 100%.
            return (dir == MarketPosition.Short) ? ValueStrongInDirection : ValueStrongInOppositeDirection;
          }
          else
          {
            slopeDescr.Set((int)ESlopeDescription.FallFastIncr);
            return (dir == MarketPosition.Short) ? ValueInDirectionButGreatlyTurning : ValueOppositeDirectionButGreatlyTurning;
          }
        }
      }
    }
    #endregion

    #endregion

    #region Overrides

    #region ConfidenceOverrides_IndicatorChangeInSlope
    /// <summary>
    /// Determines if there are sufficient bars for our calculation.
    /// </summary>
    protected override int NumBarsForCalc
    {
      // Three bars are needed because the classification reads the slope at iBarsAgo + 2, and each
      // bar-to-bar slope also reads the value one bar older.
      get { return 3; }
    }
    #endregion

    #endregion
  }
  #endregion SelectableConfidenceSolver_IndicatorChangeInSlope
}
