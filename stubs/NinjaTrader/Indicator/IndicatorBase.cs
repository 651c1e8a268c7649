// Stand-in for the trading platform's indicator base (not the platform itself): the lifecycle,
// state, plots and series of a script that runs over bars. The host sets a script up on its bars
// (SetUp), then delivers bars by moving their CurrentBar and calling Update, which runs
// OnBarUpdate for every bar of every series in time order. A script made by another one is set up
// on the bars it was given and brought up to date whenever it or one of its series is read.
// As the platform's, its run-time state (bars, series, progress, drawings) and the settings only a
// script's code makes are hidden from a property grid; fixed texts are painted on the chart that
// shows the script (ChartControl).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Strategy;

namespace NinjaTrader.Indicator
{
    public class IndicatorBase : IDataSeries
    {
        public delegate void CustomEvent(object state);

        private readonly List<Bars> barsArray = new List<Bars>();
        private readonly List<int> currentBars = new List<int>();
        private readonly List<DataSeries> values = new List<DataSeries>();
        private readonly List<Plot> plots = new List<Plot>();
        private readonly List<Line> lines = new List<Line>();
        private readonly List<ColorSeries> plotColors = new List<ColorSeries>();
        // The prices and times of each bar series, filled as its bars are delivered.
        private readonly List<DataSeries> opens = new List<DataSeries>();
        private readonly List<DataSeries> highs = new List<DataSeries>();
        private readonly List<DataSeries> lows = new List<DataSeries>();
        private readonly List<DataSeries> closes = new List<DataSeries>();
        private readonly List<DataSeries> volumes = new List<DataSeries>();
        private readonly List<DateTimeSeries> times = new List<DateTimeSeries>();
        private readonly Dictionary<string, IDrawObject> drawObjects = new Dictionary<string, IDrawObject>();
        // Every bar of every series, in the order the bars end: (series index, bar index).
        private List<KeyValuePair<int, int>> barOrder = new List<KeyValuePair<int, int>>();
        private int delivered;
        private bool updating;

        public IndicatorBase()
        {
            BackColorSeries = new ColorSeries(this);
            BackColorAllSeries = new ColorSeries(this);
            Time = new DateTimeSeries(this);
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void OnStartUp()
        {
        }

        protected virtual void OnBarUpdate()
        {
        }

        protected virtual void OnTermination()
        {
        }

        protected virtual void OnMarketData(MarketDataEventArgs e)
        {
        }

        [Browsable(false)]
        public bool Overlay { get; set; }
        [Browsable(false)]
        public bool DrawOnPricePanel { get; set; } = true;
        [Browsable(false)]
        public bool ForceMaximumBarsLookBack256 { get; set; }
        public MaximumBarsLookBack MaximumBarsLookBack { get; set; } = MaximumBarsLookBack.TwoHundredFiftySix;
        public bool CalculateOnBarClose { get; set; } = true;
        [Browsable(false)]
        public int BarsRequired { get; set; } = 20;

        [Browsable(false)]
        public int BarsInProgress { get; private set; }

        /// <summary>
        /// The bar being processed on the series in progress.
        /// </summary>
        [Browsable(false)]
        public int CurrentBar => currentBars.Count == 0 ? -1 : currentBars[BarsInProgress];

        /// <summary>
        /// The bar processed last on each series.
        /// </summary>
        [Browsable(false)]
        public int[] CurrentBars => currentBars.Count == 0 ? new[] { -1 } : currentBars.ToArray();

        /// <summary>
        /// The stand-in plays recorded bars, so every bar is historical and is its own first tick.
        /// </summary>
        [Browsable(false)]
        public bool Historical { get; internal set; } = true;
        [Browsable(false)]
        public bool FirstTickOfBar { get; internal set; } = true;

        [Browsable(false)]
        public Bars Bars => barsArray.Count == 0 ? null : barsArray[0];
        [Browsable(false)]
        public Bars[] BarsArray => barsArray.ToArray();
        [Browsable(false)]
        public Instrument Instrument => Bars?.Instrument;
        [Browsable(false)]
        public Period BarsPeriod => Bars?.Period;
        [Browsable(false)]
        public Period[] BarsPeriods => barsArray.Select(b => b.Period).ToArray();
        [Browsable(false)]
        public ChartControl ChartControl { get; set; }
        [Browsable(false)]
        public StrategyBase Strategy { get; internal set; }

        /// <summary>
        /// The data a built-in indicator computes on; the closes of its bars when not set.
        /// </summary>
        [Browsable(false)]
        public IDataSeries Input { get; set; }

        [Browsable(false)]
        public DataSeries[] Values => values.ToArray();
        public Plot[] Plots => plots.ToArray();
        public Line[] Lines => lines.ToArray();
        [Browsable(false)]
        public ColorSeries[] PlotColors => plotColors.ToArray();
        [Browsable(false)]
        public ColorSeries BackColorSeries { get; }
        [Browsable(false)]
        public ColorSeries BackColorAllSeries { get; }
        [Browsable(false)]
        public DateTimeSeries Time { get; }

        /// <summary>
        /// The opens, highs, lows, closes, volumes and end times of each bar series (index as in
        /// BarsArray), indexed bars ago on that series. Times[0] is Time.
        /// </summary>
        [Browsable(false)]
        public DataSeries[] Opens => opens.ToArray();
        [Browsable(false)]
        public DataSeries[] Highs => highs.ToArray();
        [Browsable(false)]
        public DataSeries[] Lows => lows.ToArray();
        [Browsable(false)]
        public DataSeries[] Closes => closes.ToArray();
        [Browsable(false)]
        public DataSeries[] Volumes => volumes.ToArray();
        [Browsable(false)]
        public DateTimeSeries[] Times => times.ToArray();

        /// <summary>
        /// The texts drawn and not removed, by tag.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<IDrawObject> DrawObjects => drawObjects.Values;

        // An indicator reads as its first plot.
        [Browsable(false)]
        public int Count => values[0].Count;
        public bool IsValidPlot(int barIndex) => values[0].IsValidPlot(barIndex);
        public double this[int barsAgo] => values[0][barsAgo];

        protected void Add(Plot plot)
        {
            plots.Add(plot);
            values.Add(new DataSeries(this));
            plotColors.Add(new ColorSeries(this));
        }

        protected void Add(Line line)
        {
            lines.Add(line);
        }

        protected void Add(PeriodType periodType, int value)
        {
            Add(Instrument.FullName, periodType, value, MarketDataType.Last);
        }

        protected void Add(string instrument, PeriodType periodType, int value, MarketDataType marketDataType)
        {
            AddBars(instrument, new Period(periodType, value) { MarketDataType = marketDataType });
        }

        protected void AddRenko(string instrument, int brickSize, MarketDataType marketDataType)
        {
            AddBars(instrument, new Period(PeriodType.Renko, brickSize) { MarketDataType = marketDataType });
        }

        protected void AddLineBreak(string instrument, PeriodType basePeriodType, int basePeriodValue, int lineCount, MarketDataType marketDataType)
        {
            AddBars(instrument, new Period(PeriodType.LineBreak, lineCount) { BasePeriodType = basePeriodType, BasePeriodValue = basePeriodValue, MarketDataType = marketDataType });
        }

        protected void AddKagi(string instrument, PeriodType basePeriodType, int basePeriodValue, int reversal, ReversalType reversalType, MarketDataType marketDataType)
        {
            AddBars(instrument, new Period(PeriodType.Kagi, reversal) { BasePeriodType = basePeriodType, BasePeriodValue = basePeriodValue, ReversalType = reversalType, MarketDataType = marketDataType });
        }

        protected void AddPointAndFigure(string instrument, PeriodType basePeriodType, int basePeriodValue, int boxSize, int reversal, PointAndFigurePriceType priceType, MarketDataType marketDataType)
        {
            AddBars(instrument, new Period(PeriodType.PointAndFigure, boxSize) { Value2 = reversal, BasePeriodType = basePeriodType, BasePeriodValue = basePeriodValue, PointAndFigurePriceType = priceType, MarketDataType = marketDataType });
        }

        /// <summary>
        /// Adds a series built from the primary bars. One that cannot be built is refused with a
        /// log error and stays empty, so the series keep their indexes.
        /// </summary>
        private void AddBars(string instrument, Period period)
        {
            Bars built = null;
            if (instrument != Instrument.FullName)
                Log("No data for " + instrument + ": only " + Instrument.FullName + " is loaded.", LogLevel.Error);
            else if ((built = Bars.Aggregate(period)) == null)
                Log("Bars of " + period + " cannot be built from " + Bars.Period + " bars.", LogLevel.Error);
            AddSeries(built ?? new Bars(Instrument, period, new Bar[0]));
        }

        /// <summary>
        /// Adds a bar series with its price and time series.
        /// </summary>
        private void AddSeries(Bars bars)
        {
            int barsIndex = barsArray.Count;
            barsArray.Add(bars);
            currentBars.Add(-1);
            opens.Add(new DataSeries(this, barsIndex));
            highs.Add(new DataSeries(this, barsIndex));
            lows.Add(new DataSeries(this, barsIndex));
            closes.Add(new DataSeries(this, barsIndex));
            volumes.Add(new DataSeries(this, barsIndex));
            times.Add(barsIndex == 0 ? Time : new DateTimeSeries(this, barsIndex));
        }

        public void Log(string message, LogLevel logLevel)
        {
            Console.WriteLine(logLevel + ": " + message);
        }

        /// <summary>
        /// The stand-in has no sound device: the sound is written to the log.
        /// </summary>
        public void PlaySound(string fileName)
        {
            Console.WriteLine("Sound: " + fileName);
        }

        public ITextFixed DrawTextFixed(string tag, string text, TextPosition textPosition, Color textColor, Font font, Color outlineColor, Color areaColor, int areaOpacity)
        {
            var textFixed = new TextFixed(tag, text, textPosition) { TextColor = textColor, Font = font, OutlineColor = outlineColor, AreaColor = areaColor, AreaOpacity = areaOpacity };
            drawObjects[tag] = textFixed;
            ChartControl?.ChartPanel.Invalidate();
            return textFixed;
        }

        public void RemoveDrawObject(IDrawObject drawObject)
        {
            if (drawObject != null && drawObjects.Remove(drawObject.Tag))
                ChartControl?.ChartPanel.Invalidate();
        }

        public void TriggerCustomEvent(CustomEvent customEvent, object state)
        {
            customEvent(state);
        }

        /// <summary>
        /// Runs the delegate at once, with the given series in progress.
        /// </summary>
        public void TriggerCustomEvent(CustomEvent customEvent, int barsIndex, object state)
        {
            int inProgress = BarsInProgress;
            BarsInProgress = barsIndex;
            try
            {
                customEvent(state);
            }
            finally
            {
                BarsInProgress = inProgress;
            }
        }

        /// <summary>
        /// Sets the script up on its primary bars: Initialize, then the bars it added, then
        /// OnStartUp.
        /// </summary>
        public void SetUp(Bars bars)
        {
            barsArray.Clear();
            currentBars.Clear();
            opens.Clear();
            highs.Clear();
            lows.Clear();
            closes.Clear();
            volumes.Clear();
            times.Clear();
            AddSeries(bars);
            Initialize();
            barOrder = Enumerable.Range(0, barsArray.Count)
                .SelectMany(s => Enumerable.Range(0, barsArray[s].Count).Select(i => new KeyValuePair<int, int>(s, i)))
                .OrderBy(e => barsArray[e.Key].GetTimeEnd(e.Value)).ThenBy(e => e.Key).ToList();
            delivered = 0;
            OnStartUp();
        }

        /// <summary>
        /// Processes the bars delivered since the last update: the primary bars up to their
        /// CurrentBar, and the bars of the other series that ended by then.
        /// </summary>
        public void Update()
        {
            if (updating || Bars == null || Bars.CurrentBar < 0)
                return;
            updating = true;
            try
            {
                DateTime now = Bars.GetTimeEnd(Bars.CurrentBar);
                while (delivered < barOrder.Count)
                {
                    var next = barOrder[delivered];
                    if (next.Key == 0 ? next.Value > Bars.CurrentBar : barsArray[next.Key].GetTimeEnd(next.Value) > now)
                        break;
                    delivered++;
                    if (next.Key > 0)
                        barsArray[next.Key].CurrentBar = next.Value;
                    currentBars[next.Key] = next.Value;
                    BarsInProgress = next.Key;
                    Bar bar = barsArray[next.Key].GetBarData(next.Value);
                    opens[next.Key][0] = bar.Open;
                    highs[next.Key][0] = bar.High;
                    lows[next.Key][0] = bar.Low;
                    closes[next.Key][0] = bar.Close;
                    volumes[next.Key][0] = bar.Volume;
                    times[next.Key][0] = bar.Time;
                    OnBarUpdate(next.Key);
                }
                BarsInProgress = 0;
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>
        /// Runs OnBarUpdate for a bar of the series in progress.
        /// </summary>
        internal virtual void OnBarUpdate(int barsInProgress)
        {
            OnBarUpdate();
        }

        /// <summary>
        /// Ends the script: OnTermination.
        /// </summary>
        public void Terminate()
        {
            OnTermination();
        }

        /// <summary>
        /// A fixed text with how it is painted (area opacity 0 to 10, as the platform's).
        /// </summary>
        internal class TextFixed : ITextFixed
        {
            public TextFixed(string tag, string text, TextPosition textPosition)
            {
                Tag = tag;
                Text = text;
                TextPosition = textPosition;
            }

            public string Tag { get; }
            public string Text { get; }
            public TextPosition TextPosition { get; }
            public Color TextColor { get; set; }
            public Font Font { get; set; }
            public Color OutlineColor { get; set; }
            public Color AreaColor { get; set; }
            public int AreaOpacity { get; set; }
        }
    }

    public class Indicator : IndicatorBase
    {
    }
}
