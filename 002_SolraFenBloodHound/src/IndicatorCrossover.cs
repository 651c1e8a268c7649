/*
 * Scores whether series A crossed series B within a lookback window, and whether that cross agrees
 * with the position being scored. Crosses walks back from iBarsAgo through the window, skipping
 * bars where A and B are equal, and reports the first cross it finds with its direction and age.
 * OnCalculateValue turns that result into NoCross, or into CrossesInDirection or CrossesAgainst,
 * each reduced by age times DecreaseOutputBy. NumBarsForCalc grows with LookbackPeriod so the
 * window has older bars to read.
 */
namespace SolraFen.BloodHound
{
  using System;
  using System.ComponentModel;
  using SolraFen.PlatformServices;
  using SolraFen.Utils;
  using NinjaTrader.Cbi;
  using NinjaTrader.Data;
  using NinjaTrader.Gui.Chart;

  #region ConfidenceSolver_IndicatorCrossOver

  [System.ComponentModel.DescriptionAttribute("Looks for cross over signals, A crossing above or below B.")]
  [System.ComponentModel.DisplayNameAttribute("Indicator Crossover")]
  [ConfidenceSolverType(EConfidenceSolvers.IndicatorCrossOver)]
  public class IndicatorCrossover : DoubleSelectableDataSolver
  {
    private double _dCrossesInDirection = 1;
    private int _iLookbackPeriod = 1;
    private bool _bCrossesOccurWhenEqual = false;
    private double _dCrossesAgainst = 0;
    private double _dNoCross = 0;
    /// <summary>
    /// Subtracted once per bar of cross age; zero keeps the output the same however old the cross
    /// is.
    /// </summary>
    private double _dDecreaseOutputBy = 0;

    #region CloneAndPropertyCopy Overrides
    /// <summary />
    protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
    {
      var clone = base.MemberwiseClone(s) as IndicatorCrossover;
      // Copies the backing fields directly; the lookback was already clamped when it was set on
      // the source.
      clone._iLookbackPeriod = _iLookbackPeriod;
      clone._dCrossesInDirection = _dCrossesInDirection;
      clone._dCrossesAgainst = _dCrossesAgainst;
      clone._dNoCross = _dNoCross;
      clone._dDecreaseOutputBy = _dDecreaseOutputBy;
      clone._bCrossesOccurWhenEqual = _bCrossesOccurWhenEqual;
      return clone;
    }
    #endregion

    #region Properties

    #region ConfidenceGroup_IndicatorCrossOver
    [System.ComponentModel.Description("The output when A crosses B against the direction in question within the lookback period. IE: for longs, A crosses below B, and shorts, A crosses above B.")]
    [NinjaTrader.Data.GridCategory("\u000DOutput A Crosses B")]
    [System.ComponentModel.DisplayName("Crosses Against Direction")]
    public double CrossesAgainst
    {
      get { return _dCrossesAgainst; }
      set { _dCrossesAgainst = value; }
    }

    [System.ComponentModel.Description("The output when A crosses B in the direction in question within the lookback period. IE: for longs, A crosses above B, and shorts, A crosses below B.")]
    [NinjaTrader.Data.GridCategory("\u000DOutput A Crosses B")]
    [System.ComponentModel.DisplayName("\u000D\u000DCrosses In Direction")]
    public double CrossesInDirection
    {
      get { return _dCrossesInDirection; }
      set { _dCrossesInDirection = value; }
    }

    [System.ComponentModel.Description("Allow values of Indicator A and Indicator B to be equal for a valid cross-over.")]
    [NinjaTrader.Data.GridCategory("\u000D\u000DSettings")]
    [System.ComponentModel.DisplayName("\u000DCrosses Occur When Equal")]
    public bool CrossesOccurWhenEqual
    {
      get { return _bCrossesOccurWhenEqual; }
      set 
      {
        if (_bCrossesOccurWhenEqual != value)
        {
          _bCrossesOccurWhenEqual = value;
        }
      }
    }

    [System.ComponentModel.Description("Decrease the output value by this amount the older the cross over signal. Example: if A crossed B 3 bars ago, and the decrease amount is .1, the output will be dimnished by 0.3. Output can only be decreased a number of times equal to the Lookback period.")]
    [NinjaTrader.Data.GridCategory("\u000DOutput A Crosses B")]
    [System.ComponentModel.DisplayName("Output Decreases as Crossover Ages By")]
    public double DecreaseOutputBy
    {
      get { return _dDecreaseOutputBy; }
      set { _dDecreaseOutputBy = value; }
    }

    [System.ComponentModel.Description("Number of bars back to check for an Indicator A crosses B event.")]
    [NinjaTrader.Data.GridCategory("\u000D\u000DSettings")]
    [System.ComponentModel.DisplayName("Lookback Period")]
    public int LookbackPeriod
    {
      get { return _iLookbackPeriod; }
      // Values below 1 become 1, so Crosses runs its loop at least once and NumBarsForCalc is at
      // least 4.
      set { _iLookbackPeriod = Math.Max(1, value); }
    }

    [System.ComponentModel.Description("The output when A does not cross B within the lookback period.")]
    [NinjaTrader.Data.GridCategory("\u000DOutput A Crosses B")]
    [System.ComponentModel.DisplayName("\u000DNo Crossover")]
    public double NoCross
    {
      get { return _dNoCross; }
      set { _dNoCross = value; }
    }

    #endregion
  
    #endregion

    #region Methods

    /// <summary />
    protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
    {
      base.ModifyPropertyCollection(col);
    }

    #region ConfidenceMethods_IndicatorCrossOver
    /// <summary>
    /// Returns the most recent cross in the window. iCrossBarsBack is its offset from iBarsAgo (0
    /// means the cross lands on iBarsAgo itself); -1 with Flat means no cross was found. Long means
    /// A went from below B to above it, and Short means the reverse.
    /// </summary>
    protected bool Crosses(
      IIndicatorServices parent,
      IDataSeries dsA, IDataSeries dsB, int iBarsAgo, 
      out MarketPosition direction, out int iCrossBarsBack)
    {
      // Start at the indicated lookback on iBarsAgo:
      for (int i = 0; i < _iLookbackPeriod; i++)
      {
        var iTestBarsAgo = i + iBarsAgo; // our test bars back... 

        // curr reads the older bar and prev the newer one. When the older A and B are equal, the
        // loop walks further back until they differ or a series runs out. Example, A = 4, 6, 7 and
        // B = 5, 6, 6 over bars 2, 1, 0: the older pair becomes 4 < 5, the newer pair is 7 > 6,
        // and the result is a Long cross at i = 0.
        var currA = dsA[iTestBarsAgo + 1];
        var currB = dsB[iTestBarsAgo + 1];

        // Search backwards for a non-equal series data
        for (int iEqual = 1 + iTestBarsAgo; (dsA.Count > iEqual) && (dsB.Count > iEqual) && (currA == currB); iEqual++)
        {
          currA = dsA[iEqual];
          currB = dsB[iEqual];
        }

        var prevA = dsA[iTestBarsAgo];
        var prevB = dsB[iTestBarsAgo];

        // The older pair must always differ strictly, so series that stay equal all the way back
        // never count as crossing. The newer pair may be equal only when CrossesOccurWhenEqual is
        // set.
        if ((currA < currB) && ((prevA > prevB) || (CrossesOccurWhenEqual && (prevA == prevB))))
        {
          direction = MarketPosition.Long;
          iCrossBarsBack = i;
          return true;
        }
        else if ((currA > currB) && ((prevA < prevB) || (CrossesOccurWhenEqual && (prevA == prevB))))
        {
          direction = MarketPosition.Short;
          iCrossBarsBack = i;
          return true;
        }
      }

      direction = MarketPosition.Flat;
      iCrossBarsBack = -1;
      return false;
    }

    #endregion



    #endregion

    #region Events

    #region ConfidenceEvents_IndicatorCrossOver
    /// <summary />
    protected override double OnCalculateValue(
      IIndicatorServices parent, object Data,
      NinjaTrader.Cbi.MarketPosition direction,
      int iBarsIndex, int iBarsAgo,
      BarsPeriodBarsAgo barsago)
    {
      MarketPosition direction2 = MarketPosition.Flat;
      int iCrossedBars = -1;
      // Both series come from the same state cast to Data2, one for each selected data source.
      if (!Crosses(parent, Value(parent, (Data2)Data, direction), Value2(parent, (Data2)Data, direction), iBarsAgo, out direction2, out iCrossedBars))
        return _dNoCross;
      else
      {
        // Age scales the reduction. A cross 2 bars into the window, with DecreaseOutputBy 0.1 and
        // the default CrossesInDirection of 1, returns 0.8. The age is at most LookbackPeriod - 1.
        var delta = (iCrossedBars * _dDecreaseOutputBy);
        // A Flat direction never matches, since Crosses reports only Long or Short, so every cross
        // scores as CrossesAgainst for it.
        if (direction2 == direction)
          return _dCrossesInDirection - delta;
        else
          return _dCrossesAgainst - delta;
      }
    }
    #endregion

    #endregion

    #region Overrides

    #region NumBarsCalc_IndicatorCrossOver
    /// <summary>
    /// Determines if there are sufficient bars for our calculation.
    /// </summary>
    protected override int NumBarsForCalc
    {
      // With the default lookback of 1 this asks for 4 bars; Crosses reads back to iBarsAgo +
      // LookbackPeriod before any walk past equal values.
      get
      {
        // account for the value of bars ago (1), lookback period, and assume that they
        // have requested minimums (1) that we'll honor...
        return 1 + 1 + _iLookbackPeriod + 1;
      }
    }
    #endregion

    #endregion
  }
  #endregion
}
