// Example of the platform's part for the indicator: loads a file of 1-minute bars, creates
// SiBloodHound with a template file (through its TemplateFile property, as the platform does when
// it restores a chart), runs it over the bars on the platform stand-in and prints, for each bar,
// its time, the long and short confidence (the short one negative, as plotted) and the signals.
// Usage: ChartHost.exe <bars.csv> <template.xml>
using System;
using System.IO;
using System.Linq;
using NinjaTrader;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace ChartHost
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.WriteLine("Usage: ChartHost.exe <bars.csv> <template.xml>");
				return 1;
			}
			var indicator = new SiBloodHound { TemplateFile = Path.GetFullPath(args[1]) };
			// The platform restores the logic chosen on the chart; the template file does not keep
			// it, so the example chooses the template's first logic.
			var logic = indicator.Template.LogicTemplates.FirstOrDefault();
			if (logic != null)
				indicator.CurrentSelectedLogicID = logic.ID;
			Console.WriteLine(indicator.Template.Solvers.Count + " solvers: " + string.Join(", ", indicator.Template.Solvers.Select(s => s.Name))
				+ "; logic: " + (logic != null ? logic.Name : "none (solver average)"));

			Runner.Run(indicator, args[0], "SAMPLE", new Period(PeriodType.Minute, 1), null, script =>
			{
				var bloodHound = (SiBloodHound)script;
				string signals = (bloodHound.LongSignals[0] ? " LONG" : "") + (bloodHound.ShortSignals[0] ? " SHORT" : "");
				Console.WriteLine("{0:yyyy-MM-dd HH:mm}  long {1:0.000}  short {2:0.000}{3}", bloodHound.Time[0],
					bloodHound.ConfidenceLong[0], bloodHound.ConfidenceShort[0], signals);
			});
			return 0;
		}
	}
}
