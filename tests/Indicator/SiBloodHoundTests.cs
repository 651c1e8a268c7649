using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NinjaTrader;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;
using NinjaTrader.Strategy;
using SolraFen.BloodHound;
using SolraFen.PlatformServices;
using Xunit;

namespace BloodHound.Tests.Indicator
{
	// SiBloodHound as the platform stand-in runs it (Runner.Run) over 1-minute bars that each test
	// makes, from 10:00 on a Tuesday (regular trading hours) unless a test says otherwise. Values
	// are read through the indicator's outputs after the run, bars ago from the last bar.
	public class SiBloodHoundTests
	{
		static readonly DateTime Start = new DateTime(2024, 1, 2, 10, 0, 0);
		const int Digits = 9;

		// Bars (open, high, low, close) of the closes: each opens at the close before (the first
		// at its own close); high and low are the wider of open and close.
		static List<double[]> Closes(params double[] closes)
		{
			return closes.Select((c, i) => { double o = closes[Math.Max(0, i - 1)]; return new[] { o, Math.Max(o, c), Math.Min(o, c), c }; }).ToList();
		}

		// Bars that each stand at one price (open = high = low = close), from 100 in steps of one
		// point a bar: each move goes up (+) or down (-) for as many bars as it says; the moves
		// are repeated.
		static List<double[]> Zigzag(int repeat, params int[] moves)
		{
			var bars = new List<double[]> { new[] { 100.0, 100, 100, 100 } };
			for (int r = 0; r < repeat; r++)
				foreach (int move in moves)
					for (int i = 0; i < Math.Abs(move); i++)
					{
						double p = bars.Last()[3] + Math.Sign(move);
						bars.Add(new[] { p, p, p, p });
					}
			return bars;
		}

		static T Run<T>(T script, IList<double[]> bars, DateTime? start = null, string instrument = "TEST", Action<T> afterBar = null) where T : IndicatorBase
		{
			string file = Path.GetTempFileName();
			try
			{
				File.WriteAllLines(file, bars.Select((b, i) => string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss},{1},{2},{3},{4},100",
					(start ?? Start).AddMinutes(i), b[0], b[1], b[2], b[3])));
				Runner.Run(script, file, instrument, new Period(PeriodType.Minute, 1), null, s => afterBar?.Invoke((T)s));
			}
			finally
			{
				File.Delete(file);
			}
			return script;
		}

		static BloodHoundTemplate Template(params ConfidenceSolver[] solvers)
		{
			var template = new BloodHoundTemplate();
			foreach (var solver in solvers)
				template.AddSolver(solver);
			return template;
		}

		static SiBloodHound Solve(IList<double[]> bars, params ConfidenceSolver[] solvers) => Run(new SiBloodHound { Template = Template(solvers) }, bars);

		static void AssertSolver(SiBloodHound bloodHound, ConfidenceSolver solver, int barsAgo, double expectedLong, double expectedShort)
		{
			Assert.Equal(expectedLong, bloodHound.GetSolverValue(solver.ID, MarketPosition.Long, barsAgo), Digits);
			Assert.Equal(expectedShort, bloodHound.GetSolverValue(solver.ID, MarketPosition.Short, barsAgo), Digits);
		}

		static LogicNode SolverNode(LogicTemplate logic, ConfidenceSolver solver) => (LogicNode)new LogicSolverNodeFactory(solver.ID, logic).Create();

		static LogicTemplate AndLogic(BloodHoundTemplate template, params ConfidenceSolver[] solvers)
		{
			var logic = template.AddLogicTemplate("And", "");
			logic.Node = (LogicNode)new LogicOperationalNodeFactory(logic, ELogicOperationType.And).Create();
			foreach (var solver in solvers)
				logic.Node.ChildNodes.Add(SolverNode(logic, solver));
			logic.SetLogicNodeChildrenToParents();
			return logic;
		}

		// A solver that gives the value on every bar after the first, in both directions (24/7 session).
		static TimeSession Always(double value, string name = null) => new TimeSession { ValueInSession = value, Name = name ?? "Always " + value };

		#region Job 1: each solver kind gives its value

		[Fact]
		public void BarDirection_ShareOfJudgedBarsInTheDirection()
		{
			// Judged bars, newest first: flat, down 0.5, up 0.25, up 1. Prices step by 0.25, so a tick is 0.25.
			var bars = Closes(100, 100, 100, 101, 101.25, 100.75, 100.75);
			var percent = new BarDirection { NumberBarsToJudge = 4 };
			var allOrNothing = new BarDirection { NumberBarsToJudge = 4, Mode = BarDirection.EBDMode.AllOrNothing };
			var twoTicks = new BarDirection { NumberBarsToJudge = 4, MinBarSize = new IndicatorPriceUnit(2, EMSIndicatorMeasureIn.Ticks) };
			var bloodHound = Solve(bars, percent, allOrNothing, twoTicks);
			AssertSolver(bloodHound, percent, 0, 0.5, 0.25);
			AssertSolver(bloodHound, allOrNothing, 0, 0, 0);
			AssertSolver(bloodHound, twoTicks, 0, 0.25, 0.25);
		}

		[Fact]
		public void BarLength_RangeOfTheLastBarsBetweenMinAndMax()
		{
			var bars = Closes(100, 100, 100);
			bars.Add(new double[] { 100, 101, 99, 100 });
			bars.Add(new double[] { 100, 102, 99, 101 });
			Func<BarLength.EBarLengthEvalMode, BarLength> solver = mode => new BarLength { Period = 2, Mode = mode, RangeMin = new IndicatorPriceUnit(1), RangeMax = new IndicatorPriceUnit(3) };
			BarLength average = solver(BarLength.EBarLengthEvalMode.Average), smallest = solver(BarLength.EBarLengthEvalMode.Smallest), largest = solver(BarLength.EBarLengthEvalMode.Largest);
			var bloodHound = Solve(bars, average, smallest, largest);
			AssertSolver(bloodHound, average, 0, 0.75, 0.75);
			AssertSolver(bloodHound, smallest, 0, 0.5, 0.5);
			AssertSolver(bloodHound, largest, 0, 1, 1);
		}

		[Fact]
		public void IndicatorChangeInSlope_RisingTurningAndFalling()
		{
			// Slopes of the close on the last four bars: 3 (after 2), 2, 1, -1.
			var solver = new IndicatorChangeInSlope { DataType = ESelectableData.Close };
			var bloodHound = Solve(Closes(100, 100, 100, 100, 100, 101, 103, 106, 108, 109, 108), solver);
			AssertSolver(bloodHound, solver, 3, 1, 0);
			AssertSolver(bloodHound, solver, 2, 0.66, 0.33);
			AssertSolver(bloodHound, solver, 1, 0.33, 0.66);
			AssertSolver(bloodHound, solver, 0, 0, 1);
		}

		[Fact]
		public void IndicatorComparison_CloseAgainstAValueBySmallAndLargeAmounts()
		{
			var solver = new IndicatorComparison
			{
				DataType = ESelectableData.Close, DataType2 = ESelectableData.AbsoluteValue, AbsoluteVal2 = 100,
				SmallAmount = new IndicatorPriceUnit(1), LargeAmount = new IndicatorPriceUnit(3),
				LongGreaterBySmall = 0.5, ShortLessBySmall = 0.5, LongNeutral = 0.2, ShortNeutral = 0.3
			};
			var bloodHound = Solve(Closes(100, 100, 100, 102, 100.5, 97), solver);
			AssertSolver(bloodHound, solver, 2, 0.75, 0);
			AssertSolver(bloodHound, solver, 1, 0.2, 0.3);
			AssertSolver(bloodHound, solver, 0, 0, 1);
		}

		[Fact]
		public void IndicatorCrossover_CrossAgesWithinTheLookback()
		{
			var solver = new IndicatorCrossover
			{
				DataType = ESelectableData.Close, DataType2 = ESelectableData.AbsoluteValue, AbsoluteVal2 = 100,
				LookbackPeriod = 3, DecreaseOutputBy = 0.25, CrossesAgainst = 0.5, NoCross = 0.1
			};
			var bloodHound = Solve(Closes(99, 99, 99, 99, 99, 99, 99, 101, 102, 103, 104), solver);
			AssertSolver(bloodHound, solver, 3, 1, 0.5);
			AssertSolver(bloodHound, solver, 2, 0.75, 0.25);
			AssertSolver(bloodHound, solver, 1, 0.5, 0);
			AssertSolver(bloodHound, solver, 0, 0.1, 0.1);
		}

		[Fact]
		public void IndicatorInflection_SlopeTurnsAndAges()
		{
			var solver = new IndicatorInflection { DataType = ESelectableData.Close, LookbackPeriod = 2, DecreaseOutputBy = 0.2, SlopeAgainst = 0.5, NoInflection = 0.1 };
			var bloodHound = Solve(Closes(106, 105, 104, 103, 102, 101, 102, 103, 104), solver);
			AssertSolver(bloodHound, solver, 2, 1, 0.5);
			AssertSolver(bloodHound, solver, 1, 0.8, 0.3);
			AssertSolver(bloodHound, solver, 0, 0.1, 0.1);
		}

		[Fact]
		public void IndicatorSlope_InAndAgainstTheDirectionAndFlat()
		{
			var solver = new IndicatorSlope
			{
				DataType = ESelectableData.Close, SlopePeriod = 2, MinSlope = new IndicatorPriceUnit(0.5), MaxSlope = new IndicatorPriceUnit(1.5),
				ValueAgainstDirectionAtMin = 0.4, ValueAgainstDirectionAtMax = 0.2, ValueSlopeZero = 0.3
			};
			// Slopes over two bars: 1 (halfway from min to max), 0, then -1.5 (at max).
			var bloodHound = Solve(Closes(100, 100, 100, 101, 102, 102, 102, 99), solver);
			AssertSolver(bloodHound, solver, 3, 0.5, 0.3);
			AssertSolver(bloodHound, solver, 1, 0.3, 0.3);
			AssertSolver(bloodHound, solver, 0, 0.2, 1);
		}

		[Fact]
		public void IndicatorThreshold_InterpolatedBetweenThresholds()
		{
			var solver = new IndicatorThreshold
			{
				DataType = ESelectableData.Close, ThresholdA = 110, ThresholdB = 105, ThresholdC = 100, ThresholdD = 95, ThresholdE = 90,
				LongValA = 1, LongValB = 0.75, LongValC = 0.5, LongValD = 0.25, LongValE = 0,
				ShortValA = 0, ShortValB = 0.25, ShortValC = 0.5, ShortValD = 0.75, ShortValE = 1
			};
			var bloodHound = Solve(Closes(100, 100, 100, 102.5, 111, 80), solver);
			AssertSolver(bloodHound, solver, 2, 0.625, 0.375);
			AssertSolver(bloodHound, solver, 1, 1, 0);
			AssertSolver(bloodHound, solver, 0, 0, 1);
		}

		// Closes whose last four make a regression channel of period 4 with its middle at 100, a
		// deviation of 1 and, at width 2, bands at 98 and 102; before them, a flat channel at 100.
		static readonly double[] ChannelCloses = { 100, 100, 100, 100, 100, 100, 101, 99, 99, 101 };

		[Fact]
		public void RegressionChannelPosition_ZoneOfTheClose()
		{
			var solver = new RegressionChannelPosition { Period = 4, Width = 2, ValZoneA = 0.9, ValZoneB = 0.8, ValZoneC = 0.7, ValZoneD = 0.6, ValZoneE = 0.5, ValZoneF = 0.2 };
			var bloodHound = Solve(Closes(ChannelCloses), solver);
			// Flat channel: the close is on both bands. Last close 101: halfway to the upper band.
			AssertSolver(bloodHound, solver, 4, 0.9, 0.9);
			AssertSolver(bloodHound, solver, 0, 0.8, 0.6);
		}

		[Fact]
		public void RegressionChannelWidth_WidthBetweenMinAndIdeal()
		{
			var solver = new RegressionChannelWidth { Period = 4, Width = 2, MinWidth = new IndicatorPriceUnit(1), IdealWdith = new IndicatorPriceUnit(7) };
			var bloodHound = Solve(Closes(ChannelCloses), solver);
			AssertSolver(bloodHound, solver, 4, 0, 0);
			AssertSolver(bloodHound, solver, 0, 0.5, 0.5);
		}

		[Fact]
		public void SupportResistance_HeadwindAndTailwindOfALine()
		{
			// A line at 105 above closes at 100: ahead of a long, behind a short.
			Func<SupportResistance.ESRMode, SupportResistance> solver = mode => new SupportResistance
			{
				SupportResistanceMode = mode, UseIndicator = true, DataType = ESelectableData.AbsoluteValue, AbsoluteVal = 105, MustAgreeWithSwingTrend = false,
				HWMinDist = new IndicatorPriceUnit(1), HWIdealDist = new IndicatorPriceUnit(10), TWIdealDist = new IndicatorPriceUnit(2), TWMaxDist = new IndicatorPriceUnit(8)
			};
			SupportResistance headwind = solver(SupportResistance.ESRMode.Headwind), tailwind = solver(SupportResistance.ESRMode.Tailwind);
			var bloodHound = Solve(Closes(100, 100, 100, 100), headwind, tailwind);
			AssertSolver(bloodHound, headwind, 0, 4.0 / 9, 1);
			AssertSolver(bloodHound, tailwind, 0, 0, 0.5);
		}

		[Fact]
		public void SwingTrend_HigherOrLowerSwings()
		{
			var up = new SwingTrend();
			AssertSolver(Solve(Zigzag(5, 4, -2), up), up, 0, 1, 0);
			var down = new SwingTrend();
			AssertSolver(Solve(Zigzag(5, -4, 2), down), down, 0, 0, 1);
		}

		[Fact]
		public void SwingVolatility_LengthOfTheLastSwings()
		{
			// Swings of 4 points; prices are whole, so a tick is 1.
			var points = new SwingVolatility { GoodVolatility = new IndicatorPriceUnit(8) };
			var ticks = new SwingVolatility { GoodVolatility = new IndicatorPriceUnit(16, EMSIndicatorMeasureIn.Ticks) };
			var bloodHound = Solve(Zigzag(5, 4, -4), points, ticks);
			AssertSolver(bloodHound, points, 0, 0.5, 0.5);
			AssertSolver(bloodHound, ticks, 0, 0.25, 0.25);
		}

		[Fact]
		public void TimeSession_InAndOutOfTheSession()
		{
			var rth = new TimeSession { TradeSession = "US Equities RTH", ValueInSession = 0.8, ValueOutOfSession = 0.1 };
			var always = Always(0.7);
			var template = Template(rth, always);
			// Bars ending 15:58 to 16:02: regular hours end at 16:00.
			var bloodHound = Run(new SiBloodHound { Template = template }, Closes(100, 100, 100, 100, 100), new DateTime(2024, 1, 2, 15, 58, 0));
			AssertSolver(bloodHound, rth, 2, 0.8, 0.8);
			AssertSolver(bloodHound, rth, 1, 0.1, 0.1);
			AssertSolver(bloodHound, always, 0, 0.7, 0.7);
		}

		#endregion

		[Fact]
		public void Confidence_SolverAverageOrLogic_SignalsFromThresholdsAndRatio()
		{
			var bars = Closes(100, 100, 100);
			var both = Always(0.9);
			var longOnly = Always(0.6);
			longOnly.Evaluate = ELongShortEvaluation.LongOnly;
			var disabled = Always(0);
			disabled.Enabled = false;
			Func<bool, bool, SiBloodHound> run = (useCompare, useLogic) =>
			{
				var template = Template(both, longOnly, disabled);
				var bloodHound = new SiBloodHound { Template = template, LongThreshold = 0.7, ShortThreshold = 0.4, ConfidenceUseCompare = useCompare, ConfidenceCompareRatio = 1.5 };
				if (useLogic)
					bloodHound.CurrentSelectedLogicID = AndLogic(template, both, longOnly).ID;
				return Run(bloodHound, bars);
			};

			// No logic: the average of the enabled solvers, long (0.9 + 0.6) / 2, short (0.9 + 0) / 2.
			var average = run(false, false);
			Assert.Equal(0.75, average.ConfidenceLong[0], Digits);
			Assert.Equal(-0.45, average.ConfidenceShort[0], Digits);
			Assert.True(average.LongSignals[0] && average.ShortSignals[0]);
			// Comparing: long 0.75 / 0.45 beats the ratio 1.5, short 0.45 / 0.75 does not.
			var compared = run(true, false);
			Assert.True(compared.LongSignals[0]);
			Assert.False(compared.ShortSignals[0]);
			// Logic "both And longOnly": long min(0.9, 0.6), short min(0.9, 0); neither reaches its threshold.
			var logical = run(false, true);
			Assert.Equal(0.6, logical.ConfidenceLong[0], Digits);
			Assert.Equal(0, logical.ConfidenceShort[0], Digits);
			Assert.False(logical.LongSignals[0] || logical.ShortSignals[0]);
		}

		[Fact]
		public void SecondTimeframe_AddedAndReadAtTheLastClosedBar()
		{
			// 1-minute bars 10:01 to 10:25 make 5-minute bars ending 10:05, 10:10 (flat), 10:15 (up), 10:20 (down), 10:25.
			var bars = Closes(Enumerable.Repeat(100.0, 10).Concat(new double[] { 101, 102, 103, 104, 105, 104, 103, 102, 101, 100, 100, 100, 100, 100, 100 }).ToArray());
			var template = new BloodHoundTemplate();
			template.AddTimeframe(new SolverBarsPeriod { ID = PeriodType.Minute, Value = 5 });
			var solver = new BarDirection { BarsIndex = 1 };
			template.AddSolver(solver);
			var read = new Dictionary<string, Tuple<double, double>>();
			var bloodHound = Run(new SiBloodHound { Template = template }, bars, Start.AddMinutes(1), "MTF",
				b => read[b.Time[0].ToString("HH:mm")] = Tuple.Create(b.GetSolverValue(solver.ID, MarketPosition.Long, 0), b.GetSolverValue(solver.ID, MarketPosition.Short, 0)));

			Assert.Equal(new[] { "1 Min", "5 Min" }, bloodHound.BarsPeriods.Select(p => p.ToString()));
			// A 5-minute bar is read from the first 1-minute bar after it ends; two must have closed before it.
			Assert.Equal(Tuple.Create(0.0, 0.0), read["10:15"]);
			Assert.Equal(Tuple.Create(1.0, 0.0), read["10:16"]);
			Assert.Equal(Tuple.Create(1.0, 0.0), read["10:20"]);
			Assert.Equal(Tuple.Create(0.0, 1.0), read["10:21"]);
			Assert.Equal(Tuple.Create(0.0, 1.0), read["10:25"]);
		}

		[Fact]
		public void FailingSolver_KeptAsRecoverableError_ShownAndTheRunGoesOn()
		{
			var failing = new TimeSession { Name = "Lost Session", TradeSession = "No Such Session" };
			var working = Always(0.6);
			var bloodHound = Run(new SiBloodHound { Template = Template(failing, working) }, Closes(100, 100, 100, 100));

			Assert.Equal("The trade session named 'No Such Session' does not exist.", bloodHound.GetRecoverableException(failing.ID).Message);
			var text = bloodHound.DrawObjects.OfType<ITextFixed>().Single(d => d.Tag == "ErrorMessage");
			Assert.Equal("Errors: [Solver: Lost Session] The trade session named 'No Such Session' does not exist." + Environment.NewLine, text.Text);
			Assert.Equal(TextPosition.TopRight, text.TextPosition);
			// Every bar is solved; the failing solver counts as 0 in the average.
			Assert.Equal(4, bloodHound.ConfidenceLong.Count);
			AssertSolver(bloodHound, failing, 0, 0, 0);
			AssertSolver(bloodHound, working, 0, 0.6, 0.6);
			Assert.Equal(0.3, bloodHound.ConfidenceLong[0], Digits);
		}

		// Reads the indicator as the platform's strategies do, on each of its own bars: the
		// indicator is added in Initialize and, as the strategy does, told afterwards to evaluate
		// every logic template.
		class ReadingStrategy : NinjaTrader.Strategy.Strategy
		{
			public BloodHoundTemplate Template;
			public SiBloodHound BloodHound;
			public readonly List<Func<SiBloodHound, object>> Reads = new List<Func<SiBloodHound, object>>();
			public readonly List<object[]> Results = new List<object[]>();

			protected override void Initialize()
			{
				BloodHound = new SiBloodHound { Template = Template };
				Add(BloodHound);
				BloodHound.EvaluateAllLogicTemplates = true;
			}

			protected override void OnBarUpdate()
			{
				Results.Add(Reads.Select(read => read(BloodHound)).ToArray());
			}
		}

		[Fact]
		public void Strategy_ReadsNotesSolverValuesAndLogicSignals()
		{
			var both = Always(0.9, "Both");
			var longOnly = Always(0.9, "Long only");
			longOnly.Evaluate = ELongShortEvaluation.LongOnly;
			var template = Template(both, longOnly);
			var selected = template.AddLogicTemplate("Both only", "");
			selected.Node = SolverNode(selected, both);
			template.SelectedLogicTemplate = selected;
			var other = AndLogic(template, both, longOnly);
			var strategy = new ReadingStrategy { Template = template };
			strategy.Reads.AddRange(new Func<SiBloodHound, object>[]
			{
				b => b.Notes(0),
				b => b.GetSolverValue(longOnly.ID, MarketPosition.Long, 0),
				b => b.GetSolverValue(longOnly.ID, MarketPosition.Short, 0),
				b => b.GetLogicSignalValue(MarketPosition.Long, other.ID, 0),
				b => b.GetLogicSignalValue(MarketPosition.Short, other.ID, 0),
				b => b.GetLogicSignalValue(MarketPosition.Short, -1, 0),
			});
			Run(strategy, Closes(100, 100, 100));

			Assert.Equal(3, strategy.Results.Count);
			Assert.Equal(new object[] { "Both\r\n  Long: Very Good\r\n  Short: Very Good\r\nLong only\r\n  Long: Very Good\r\n  Short: Extremely Bad\r\n", 0.9, 0.0, true, false, true },
				strategy.Results.Last());
			// The first bar has too few bars for the solvers.
			Assert.Equal(new object[] { 0.0, 0.0, false, false, false }, strategy.Results[0].Skip(1));
		}
	}
}
