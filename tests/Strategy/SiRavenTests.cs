using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NinjaTrader;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Strategy;
using NinjaTrader.Strategy.StateTradeManager;
using SolraFen.BloodHound;
using SolraFen.Controls;
using Xunit;

namespace BloodHound.Tests.Strategy
{
	// SiRaven as the platform stand-in runs it (Runner.Run) over 1-minute bars that each test makes,
	// bar i ending at Start + i minutes. Prices are whole, so a tick is 1. The template's solver
	// judges each bar alone: an up bar (close above open) is a long signal, a down bar a short one.
	// The stand-in fills market orders at the next bar's open and stops and targets when a bar's
	// range reaches them; fills are read as "bar name buy|sell price". The manual panel test builds
	// WinForms controls, so the class runs with the other WinForms tests, one at a time.
	[Collection("licence server")]
	public class SiRavenTests
	{
		static readonly DateTime Start = new DateTime(2024, 1, 2, 10, 0, 0);

		// Bars (open, high, low, close) of the closes: each opens at the close before; high and low
		// are the wider of open and close.
		static List<double[]> Closes(params double[] closes) =>
			closes.Select((c, i) => { double o = closes[Math.Max(0, i - 1)]; return new[] { o, Math.Max(o, c), Math.Min(o, c), c }; }).ToList();

		static T Run<T>(T raven, IList<double[]> bars, ChartControl chart = null, Action<T> afterBar = null) where T : SiRaven
		{
			string file = Path.GetTempFileName();
			try
			{
				File.WriteAllLines(file, bars.Select((b, i) => string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss},{1},{2},{3},{4},100", Start.AddMinutes(i), b[0], b[1], b[2], b[3])));
				Runner.Run(raven, file, "RAVEN", new Period(PeriodType.Minute, 1), chart, s => afterBar?.Invoke((T)s));
			}
			finally
			{
				File.Delete(file);
			}
			return raven;
		}

		static int BarOf(DateTime time) => (int)(time - Start).TotalMinutes;

		static string[] Fills(SiRaven raven) => raven.Executions.Select(e => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}",
			BarOf(e.Time), e.Name, e.MarketPosition == MarketPosition.Long ? "buy" : "sell", e.Price)).ToArray();

		// A template named "T" whose one solver judges the last bar's direction.
		static BloodHoundTemplate BarTemplate()
		{
			var template = new BloodHoundTemplate { TemplatesFile = "T.xml" };
			template.AddSolver(new BarDirection());
			return template;
		}

		// A saved ATM strategy template of 1 contract under a name of its own.
		static string Atm(int stopLoss, int profitTarget)
		{
			string name = "Test ATM " + Guid.NewGuid().ToString("N");
			AtmStrategyTemplate.Save(new AtmStrategyTemplate(name, 1, stopLoss, profitTarget));
			return name;
		}

		static SiRaven AtmRaven(int stopLoss = 3, int profitTarget = 6) => new SiRaven { BloodHoundTemplate = BarTemplate(), ATMTemplateName = Atm(stopLoss, profitTarget) };

		// Long signal on bar 3, short signal on bar 6, down to 94 (flat bar 14 reaches it), long
		// signal on bar 15, down to 93 (flat bar 16 reaches it), then flat.
		static List<double[]> SignalBars()
		{
			var bars = Closes(100, 100, 100, 101, 101, 101, 100, 100, 100, 99, 98, 97, 96, 95);
			bars.Add(new double[] { 95, 95, 94, 95 });
			bars.AddRange(Closes(95, 96).Skip(1));
			bars.Add(new double[] { 96, 96, 93, 96 });
			bars.Add(new double[] { 96, 96, 96, 96 });
			return bars;
		}

		[Fact]
		public void AtmManager_SignalsEnterReverseAndExitThroughTheTemplate()
		{
			// Stop 3 and target 6 ticks: the short from 100 reaches its target at 94, the long from 96 its stop at 93.
			var raven = Run(AtmRaven(), SignalBars());
			Assert.Equal(new[] { "4 Entry buy 101", "7 Close sell 100", "7 Entry sell 100", "14 Target1 buy 94", "16 Entry buy 96", "16 Stop1 sell 93" }, Fills(raven));
		}

		// Records the strategy's order updates as "bar name state price" (the stop, limit or fill price).
		class RecordingRaven : SiRaven
		{
			public readonly List<string> Orders = new List<string>();

			protected override void OnOrderUpdate(IOrder order)
			{
				base.OnOrderUpdate(order);
				double price = order.OrderState == OrderState.Filled ? order.AvgFillPrice : order.OrderType == OrderType.Stop ? order.StopPrice : order.LimitPrice;
				Orders.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", CurrentBar, order.Name, order.OrderState, price));
			}
		}

		static RecordingRaven Managed(ETradeManagerUnit unit, double stopLoss, double profitTarget, bool trail = false) => new RecordingRaven
		{
			BloodHoundTemplate = BarTemplate(), ManagementType = ERavenManagementType.Default, MeasurementUnit = unit, ATRPeriod = 3,
			StopLoss = stopLoss, ProfitTarget = profitTarget, TrailStopLoss = trail
		};

		[Theory]
		// Every bar until the signal spans 2, so the ATR is 2: 1.5 and 2 ATR are 3 and 4 ticks. 3% and 5% of 101 round to 3 and 5.
		[InlineData(ETradeManagerUnit.Ticks, 2.0, 4.0, false, new[] { "4 Stop loss Working 99", "4 Profit target Working 105" })]
		[InlineData(ETradeManagerUnit.ATR, 1.5, 2.0, false, new[] { "4 Stop loss Working 98", "4 Profit target Working 105" })]
		[InlineData(ETradeManagerUnit.Percent, 0.03, 0.05, false, new[] { "4 Stop loss Working 98", "4 Profit target Working 106" })]
		// The trailing stop follows the highs of bars 4 (102) and 5 (103).
		[InlineData(ETradeManagerUnit.Ticks, 2.0, 0.0, true, new[] { "4 Trail stop Working 99", "4 Trail stop Working 100", "5 Trail stop Working 101" })]
		public void ManagedManager_PlacesItsEntryStopAndTargetInTheSettingsUnit(ETradeManagerUnit unit, double stopLoss, double profitTarget, bool trail, string[] protection)
		{
			var bars = Enumerable.Repeat(new double[] { 100, 101, 99, 100 }, 3).ToList();
			bars.Add(new double[] { 100, 102, 100, 101 });
			bars.Add(new double[] { 101, 102, 101, 101 });
			bars.Add(new double[] { 101, 103, 101, 101 });
			var raven = Run(Managed(unit, stopLoss, profitTarget, trail), bars);
			Assert.Equal(new[] { "3 T Long Working 0", "4 T Long Filled 101" }.Concat(protection), raven.Orders);
			Assert.Equal(MarketPosition.Long, raven.Position.MarketPosition);
		}

		[Fact]
		public void ManagedManager_TargetAndStopEndTheTrade_ThePositionShownAndTheFeatureGateHolds()
		{
			// Long from 101: target 105 on bar 5; short from 100 (bar 6's signal): stop 102 on bar 7.
			var bars = Closes(100, 100, 100, 101, 101);
			bars.Add(new double[] { 101, 105, 101, 101 });
			bars.Add(new double[] { 101, 101, 100, 100 });
			bars.Add(new double[] { 100, 102, 100, 100 });
			bars.Add(new double[] { 100, 100, 100, 100 });
			var chart = new ChartControl();
			var shown = new List<string>();
			var raven = Run(Managed(ETradeManagerUnit.Ticks, 2, 4), bars, chart, r => shown.Add(chart.Controls.OfType<ManualTraderControl>().Single().PositionText));

			Assert.Equal(new[] { "4 T Long buy 101", "5 Profit target sell 105", "7 T Short sell 100", "7 Stop loss buy 102" }, Fills(raven));
			Assert.Contains("5 Stop loss Cancelled 99", raven.Orders);
			Assert.Equal(new[] { "Flat", "Long 1 @ 101", "Flat", "Flat" }, shown.Skip(3).Take(4));
			// The first Initialize made the managed manager; the unlicensed feature set then forced ATM management.
			Assert.Equal(ERavenManagementType.ATM, raven.ManagementType);
		}

		[Fact]
		public void EnterOnlyWhenFlat_IgnoresTheReversalWithAWarning()
		{
			var warnings = new Dictionary<int, string>();
			var raven = AtmRaven(10, 10);
			raven.EnterOnlyWhenFlat = true;
			Run(raven, SignalBars(), null, r => warnings[r.CurrentBar] = string.Join("|", r.DrawObjects.OfType<ITextFixed>().Select(t => t.Text)));

			// The long from 101 (stop 91, target 111) stays open: the short signals from bar 6 on are ignored.
			Assert.Equal(new[] { "4 Entry buy 101" }, Fills(raven));
			Assert.Equal("Short trade ignored due to existing Long position.", warnings[6]);
			Assert.Equal("", warnings[7]);
		}

		[Fact]
		public void HistoricalTradesAllowed_Off_NoTradesOnTheRecordedBars()
		{
			var raven = AtmRaven();
			raven.HistoricalTradesAllowed = false;
			Assert.Empty(Fills(Run(raven, SignalBars())));
		}

		[Fact]
		public void EntryAndExitLogicTemplates_EnterOnTheEntryLogic_ExitOnTheExitLogicCrossed()
		{
			// Entry: up bars, long only. Exit: two bars the same way; its short signal leaves the long.
			var template = new BloodHoundTemplate { TemplatesFile = "T.xml" };
			var upBars = new BarDirection { Evaluate = ELongShortEvaluation.LongOnly };
			var twoBars = new BarDirection { NumberBarsToJudge = 2, Mode = BarDirection.EBDMode.AllOrNothing };
			template.AddSolver(upBars);
			template.AddSolver(twoBars);
			Func<string, ConfidenceSolver, LogicTemplate> logic = (name, solver) =>
			{
				var added = template.AddLogicTemplate(name, "");
				added.Node = (LogicNode)new LogicSolverNodeFactory(solver.ID, added).Create();
				return added;
			};
			var entry = logic("Entry", upBars);
			var exit = logic("Exit", twoBars);
			// The indicator's own signals come from the exit logic: entering on them would wait for two up bars.
			template.SelectedLogicTemplate = exit;
			var raven = new SiRaven { BloodHoundTemplate = template, ATMTemplateName = Atm(10, 10), EntryLogicTemplate = entry.ID.ToString(), ExitLogicTemplate = exit.ID.ToString() };
			// Up on bars 3 and 4 (two up bars would exit the long if the directions were not crossed), down on 6 and 7.
			Run(raven, Closes(100, 100, 100, 101, 102, 102, 101, 100, 100, 100));

			Assert.Equal(new[] { "4 Entry buy 101", "8 Close sell 100" }, Fills(raven));
		}

		[Fact]
		public void ManualPanel_DockedInTheChart_AllowedSwitchesAndClose()
		{
			var chart = new ChartControl();
			ManualTraderControl panel = null;
			var raven = AtmRaven(10, 10);
			// Up bars 3 and 14, down bars 6 and 12.
			var bars = Closes(100, 100, 100, 101, 101, 101, 100, 100, 100, 100, 100, 100, 99, 99, 100, 100, 100);
			Run(raven, bars, chart, r =>
			{
				panel = panel ?? chart.Controls.OfType<ManualTraderControl>().Single();
				if (r.CurrentBar == 0)
					panel.LongAllowed = false;
				if (r.CurrentBar == 9)
					((Button)panel.Controls.Find("btnClose", true).Single()).PerformClick();
				if (r.CurrentBar == 10)
					panel.ShortAllowed = false;
				if (r.CurrentBar == 13)
					panel.LongAllowed = true;
			});

			Assert.Equal(DockStyle.Right, panel.Dock);
			// Under ATM management the ATM strategy keeps the position, so the panel shows none.
			Assert.False(panel.PositionInfo);
			Assert.Equal(new[] { "7 Entry sell 100", "10 Close buy 100", "15 Entry buy 100" }, Fills(raven));
		}
	}
}
