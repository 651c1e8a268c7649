// Stand-in for the trading platform's built-in indicators (not the platform itself): the simple
// moving average, the linear regression slope, the regression channel and the average true range,
// by their standard formulas, over the last Period values of their input (fewer on the first bars).
using System;
using System.Drawing;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
    public abstract class BuiltInIndicator : Indicator
    {
        public int Period { get; set; } = 14;

        /// <summary>
        /// The input value a number of bars ago.
        /// </summary>
        protected double Price(int barsAgo)
        {
            return Input != null ? Input[barsAgo] : Bars.Get(CurrentBar - barsAgo).Close;
        }

        /// <summary>
        /// The number of values the formula runs over on this bar.
        /// </summary>
        protected int Length => Math.Min(Period, CurrentBar + 1);

        /// <summary>
        /// The least-squares line through the last Length values, oldest at x = 0: its slope and
        /// its value at the newest bar.
        /// </summary>
        protected void Regression(out double slope, out double end)
        {
            int n = Length;
            double sumX = 0, sumY = 0, sumXY = 0, sumXX = 0;
            for (int x = 0; x < n; x++)
            {
                double y = Price(n - 1 - x);
                sumX += x;
                sumY += y;
                sumXY += x * y;
                sumXX += x * x;
            }
            double divisor = n * sumXX - sumX * sumX;
            slope = divisor == 0 ? 0 : (n * sumXY - sumX * sumY) / divisor;
            end = (sumY - slope * sumX) / n + slope * (n - 1);
        }
    }

    public class SMA : BuiltInIndicator
    {
        protected override void Initialize()
        {
            Add(new Plot(Color.Orange, PlotStyle.Line, "SMA"));
            Overlay = true;
        }

        protected override void OnBarUpdate()
        {
            double sum = 0;
            for (int i = 0; i < Length; i++)
                sum += Price(i);
            Values[0][0] = sum / Length;
        }
    }

    public class LinRegSlope : BuiltInIndicator
    {
        protected override void Initialize()
        {
            Add(new Plot(Color.Orange, PlotStyle.Line, "LinRegSlope"));
        }

        protected override void OnBarUpdate()
        {
            Regression(out double slope, out double end);
            Values[0][0] = slope;
        }
    }

    /// <summary>
    /// The regression line of the last Period values, with bands Width standard deviations of the
    /// values about the line above and below it.
    /// </summary>
    public class RegressionChannel : BuiltInIndicator
    {
        public double Width { get; set; } = 2;

        public Data.DataSeries Middle => Values[0];
        public Data.DataSeries Upper => Values[1];
        public Data.DataSeries Lower => Values[2];

        protected override void Initialize()
        {
            Add(new Plot(Color.DarkGray, PlotStyle.Line, "Middle"));
            Add(new Plot(Color.DarkGray, PlotStyle.Line, "Upper"));
            Add(new Plot(Color.DarkGray, PlotStyle.Line, "Lower"));
            Overlay = true;
        }

        protected override void OnBarUpdate()
        {
            Regression(out double slope, out double end);
            int n = Length;
            double squares = 0;
            for (int x = 0; x < n; x++)
            {
                double residual = Price(n - 1 - x) - (end - slope * (n - 1 - x));
                squares += residual * residual;
            }
            double deviation = Math.Sqrt(squares / n);
            Middle[0] = end;
            Upper[0] = end + Width * deviation;
            Lower[0] = end - Width * deviation;
        }
    }

    /// <summary>
    /// The average true range of the bars: the true range (the bar's range, widened to the close
    /// before) averaged over the last Period bars by Wilder's smoothing.
    /// </summary>
    public class ATR : BuiltInIndicator
    {
        protected override void Initialize()
        {
            Add(new Plot(Color.Green, PlotStyle.Line, "ATR"));
        }

        protected override void OnBarUpdate()
        {
            Data.Bar bar = Bars.GetBarData(CurrentBar);
            if (CurrentBar == 0)
            {
                Values[0][0] = bar.High - bar.Low;
                return;
            }
            double close = Bars.GetBarData(CurrentBar - 1).Close;
            double trueRange = Math.Max(bar.High, close) - Math.Min(bar.Low, close);
            Values[0][0] = ((Length - 1) * Values[0][1] + trueRange) / Length;
        }
    }
}
