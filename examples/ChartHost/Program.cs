// Example of the platform's part for the indicator and the strategy: loads a file of 1-minute bars
// and a template file, then either
// - creates SiBloodHound with the template (through its TemplateFile property, as the platform does
//   when it restores a chart), runs it over the bars on the platform stand-in and prints, for each
//   bar, its time, the long and short confidence (the short one negative, as plotted) and the
//   signals; or, with --strategy,
// - saves an ATM strategy template on the stand-in (1 contract, stop loss 8 ticks, profit target 16
//   ticks), creates the SiRaven strategy with the template file (BHTemplateFile) and that ATM
//   template, runs it over the bars and prints each entry and exit as it fills, with the position
//   after it, and the position at the end; or, with --chart,
// - shows the stand-in's chart window and runs SiBloodHound with the template on it, as the
//   platform shows an indicator on a chart: its button, logic picker and live settings window on
//   the chart's tool strip, the bars delivered one each 10 ms; F5 reloads the indicator (a new one
//   with the same template and settings), and the window stays until it is closed.
// Usage: ChartHost.exe <bars.csv> <template.xml> [--strategy | --chart]
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NinjaTrader;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;
using NinjaTrader.Strategy;
using SolraFen.BloodHound;

namespace ChartHost
{
	static class Program
	{
		const string AtmTemplateName = "ChartHost 8/16";

		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 2 || args.Length > 3 || (args.Length == 3 && args[2] != "--strategy" && args[2] != "--chart"))
			{
				Console.WriteLine("Usage: ChartHost.exe <bars.csv> <template.xml> [--strategy | --chart]");
				return 1;
			}
			if (args.Length == 3)
				return args[2] == "--chart" ? RunChart(args[0], Path.GetFullPath(args[1])) : RunStrategy(args[0], Path.GetFullPath(args[1]));
			return RunIndicator(args[0], Path.GetFullPath(args[1]));
		}

		static int RunChart(string barsFile, string templateFile)
		{
			var first = new SiBloodHound { TemplateFile = templateFile };
			var logic = first.Template.LogicTemplates.FirstOrDefault();
			if (logic != null)
				first.CurrentSelectedLogicID = logic.ID;
			Console.WriteLine(Describe(first.Template, logic));

			// The platform's reload makes the indicator anew with the chart's settings for it, the
			// live template among them.
			SiBloodHound current = null;
			Func<IndicatorBase> create = () => current = current == null ? first : new SiBloodHound
			{
				Template = current.Template, LongThreshold = current.LongThreshold, ShortThreshold = current.ShortThreshold,
				ConfidenceUseCompare = current.ConfidenceUseCompare, ConfidenceCompareRatio = current.ConfidenceCompareRatio,
				ShowRacingStripes = current.ShowRacingStripes, PlayAlertSound = current.PlayAlertSound, AlertSound = current.AlertSound
			};
			using (var window = new ChartWindow { Text = "Chart - SAMPLE (1 Min)" })
			{
				Runner.RunOnChart(create, barsFile, "SAMPLE", new Period(PeriodType.Minute, 1), window, 10, script =>
				{
					var bloodHound = (SiBloodHound)script;
					if (bloodHound.CurrentBar == bloodHound.Bars.Count - 1)
						Console.WriteLine("{0} bars on the chart; the last, {1:yyyy-MM-dd HH:mm}: long {2:0.000}  short {3:0.000}", bloodHound.CurrentBar + 1,
							bloodHound.Time[0], bloodHound.ConfidenceLong[0], bloodHound.ConfidenceShort[0]);
				});
				Application.Run(window);
			}
			return 0;
		}

		static int RunIndicator(string barsFile, string templateFile)
		{
			var indicator = new SiBloodHound { TemplateFile = templateFile };
			// The platform restores the logic chosen on the chart; the template file does not keep
			// it, so the example chooses the template's first logic.
			var logic = indicator.Template.LogicTemplates.FirstOrDefault();
			if (logic != null)
				indicator.CurrentSelectedLogicID = logic.ID;
			Console.WriteLine(Describe(indicator.Template, logic));

			Runner.Run(indicator, barsFile, "SAMPLE", new Period(PeriodType.Minute, 1), null, script =>
			{
				var bloodHound = (SiBloodHound)script;
				string signals = (bloodHound.LongSignals[0] ? " LONG" : "") + (bloodHound.ShortSignals[0] ? " SHORT" : "");
				Console.WriteLine("{0:yyyy-MM-dd HH:mm}  long {1:0.000}  short {2:0.000}{3}", bloodHound.Time[0],
					bloodHound.ConfidenceLong[0], bloodHound.ConfidenceShort[0], signals);
			});
			return 0;
		}

		static int RunStrategy(string barsFile, string templateFile)
		{
			var atm = new AtmStrategyTemplate(AtmTemplateName, 1, 8, 16);
			AtmStrategyTemplate.Save(atm);
			var strategy = new SiRaven { BHTemplateFile = templateFile, ATMTemplateName = AtmTemplateName };
			// As for the indicator, the template's first logic gives the signals.
			var logic = strategy.BloodHoundTemplate.LogicTemplates.FirstOrDefault();
			if (logic != null)
				strategy.BloodHoundTemplate.SelectedLogicID = logic.ID;
			Console.WriteLine(Describe(strategy.BloodHoundTemplate, logic));
			Console.WriteLine("SiRaven, managed by the ATM template " + atm);

			// The ATM strategies' positions are not the strategy's own, so the position is summed
			// from the fills, as an account shows it.
			int printed = 0, position = 0;
			double average = 0;
			Runner.Run(strategy, barsFile, "SAMPLE", new Period(PeriodType.Minute, 1), null, script =>
			{
				for (; printed < strategy.Executions.Count; printed++)
				{
					IExecution fill = strategy.Executions[printed];
					int signed = fill.MarketPosition == MarketPosition.Long ? fill.Quantity : -fill.Quantity;
					if (position == 0 || Math.Sign(position) == Math.Sign(signed))
						average = (average * Math.Abs(position) + fill.Price * fill.Quantity) / (Math.Abs(position) + fill.Quantity);
					else if (Math.Abs(signed) > Math.Abs(position))
						average = fill.Price;
					position += signed;
					Console.WriteLine("{0:yyyy-MM-dd HH:mm}  {1,-5}  {2,-7}  {3,-4} {4} @ {5:0.00}   position {6}", fill.Time, fill.Name == "Entry" ? "entry" : "exit",
						fill.Name, fill.MarketPosition == MarketPosition.Long ? "BUY" : "SELL", fill.Quantity, fill.Price, Position(position, average));
				}
			});
			Console.WriteLine("{0} fills; position at the end: {1}", strategy.Executions.Count, Position(position, average));
			return 0;
		}

		static string Position(int position, double average)
		{
			return position == 0 ? "Flat" : string.Format("{0} {1} @ {2:0.00}", position > 0 ? "Long" : "Short", Math.Abs(position), average);
		}

		static string Describe(BloodHoundTemplate template, LogicTemplate logic)
		{
			return template.Solvers.Count + " solvers: " + string.Join(", ", template.Solvers.Select(s => s.Name))
				+ "; logic: " + (logic != null ? logic.Name : "none (solver average)");
		}
	}
}
