using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using NinjaTrader;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;
using SolraFen.BloodHound;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace BloodHound.Tests.Chart
{
	// SiBloodHound on the stand-in's chart window, as the platform shows an indicator on a chart
	// (Runner.RunOnChart): set up with the window's chart control on 30 flat 1-minute bars, all
	// delivered when the window loads. Each test plays its steps from the window's own message
	// loop and then closes the window, which ends the indicator.
	[Collection("licence server")]
	public class ChartTests : IDisposable
	{
		const int Digits = 9;
		readonly string _dir = Path.Combine(Path.GetTempPath(), "chart-" + Guid.NewGuid().ToString("N"));
		// An instrument of its own: the indicator keeps the count of series per instrument across instances.
		readonly string _bars, _instrument = "CHART-" + Guid.NewGuid().ToString("N");
		readonly BloodHoundTemplate _template;
		readonly TimeSession _a = new TimeSession { Name = "A", ValueInSession = 0.9 }, _b = new TimeSession { Name = "B", ValueInSession = 0.5 };
		readonly LogicTemplate _bOnly;
		readonly List<SiBloodHound> _made = new List<SiBloodHound>();

		// The template "chart" (its file in the test's folder, which the live window saves to when it
		// closes): solvers A (0.9 on every bar after the first, both directions) and B (0.5), and
		// the logic "B only".
		public ChartTests()
		{
			Directory.CreateDirectory(_dir);
			_bars = Path.Combine(_dir, "bars.csv");
			File.WriteAllLines(_bars, Enumerable.Range(0, 30).Select(i => string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss},100,100,100,100,100", new DateTime(2024, 1, 2, 10, 0, 0).AddMinutes(i))));
			_template = new BloodHoundTemplate { TemplatesFile = Path.Combine(_dir, "chart.xml") };
			_template.AddSolver(_a);
			_template.AddSolver(_b);
			_bOnly = _template.AddLogicTemplate("B only", "");
			_bOnly.Node = (LogicNode)new LogicSolverNodeFactory(_b.ID, _bOnly).Create();
		}

		public void Dispose() => Directory.Delete(_dir, true);

		SiBloodHound BloodHound => _made.Last();

		// Shows a chart window running the indicator (made anew, with the template, on each F5) and
		// plays the steps on it from its message loop, each until it returns true, within 30
		// seconds. Then the dialogs still open (an error report, say) are closed, and the window
		// with the windows it owns; the window is checked once closed (closed) before it is disposed.
		void Play(params Func<ChartWindow, bool>[] steps) => Play(null, steps);

		void Play(Action<ChartWindow> closed, params Func<ChartWindow, bool>[] steps)
		{
			var window = new ChartWindow();
			Runner.RunOnChart(() => { _made.Add(new SiBloodHound { Template = _template, LongThreshold = 0.6 }); return BloodHound; }, _bars, _instrument, new Period(PeriodType.Minute, 1), window);
			int done = 0;
			bool busy = false;
			Exception failure = null;
			var clock = Stopwatch.StartNew();
			var timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				if (failure == null && clock.Elapsed > TimeSpan.FromSeconds(30))
					failure = new TimeoutException("Step " + done + " did not end.");
				if (!busy && failure == null && done < steps.Length)
				{
					busy = true;
					try
					{
						if (steps[done](window))
							done++;
					}
					catch (Exception exception)
					{
						failure = exception;
					}
					busy = false;
				}
				if (done == steps.Length || failure != null)
				{
					Form dialog = Dialog(window);
					if (dialog != null)
						dialog.Close();
					else if (!busy)
					{
						timer.Stop();
						foreach (Form owned in window.OwnedForms)
							owned.Close();
						window.Close();
					}
				}
			};
			timer.Start();
			window.ShowDialog();
			timer.Dispose();
			try
			{
				if (failure != null)
					ExceptionDispatchInfo.Capture(failure).Throw();
				closed?.Invoke(window);
			}
			finally
			{
				window.Dispose();
			}
		}

		// The modal dialog on top of the chart window, if any.
		static Form Dialog(ChartWindow window) => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && f != window);

		static ToolStrip ToolStrip(ChartWindow window) => (ToolStrip)window.ChartControl.Controls["tsrTool"];

		static T Item<T>(ChartWindow window) where T : ToolStripItem => ToolStrip(window).Items.OfType<T>().Single();

		static ToolStripComboBox Picker(ChartWindow window) => Item<ToolStripComboBox>(window);

		static void Pick(ChartWindow window, string entry) => Picker(window).SelectedItem = Picker(window).Items.Cast<LogicTemplate>().Single(l => l.Name == entry);

		static BloodHoundForm LiveForm() => Application.OpenForms.OfType<BloodHoundForm>().SingleOrDefault();

		static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

		// The long confidence of every bar but the first two (the solvers start on the second bar,
		// and a re-solve leaves out the oldest).
		double[] Confidences() => Enumerable.Range(0, 28).Select(i => Math.Round(BloodHound.ConfidenceLong[i], Digits)).Distinct().ToArray();

		[Fact]
		public void ToolbarGetsSeparatorTemplateButtonAndLogicPicker_WhichGoWhenTheIndicatorEnds()
		{
			Play(w => Assert.Empty(ToolStrip(w).Items), w =>
			{
				var items = ToolStrip(w).Items.Cast<ToolStripItem>().ToList();
				string id = _template.GetHashCode().ToString();
				Assert.Equal(new[] { "separator" + id, "toggleBloodHoundDialog" + id, "selectCurrentLogicTemplate" + id }, items.Select(i => i.Name));
				Assert.IsType<ToolStripSeparator>(items[0]);
				Assert.Equal("chart", Item<ToolStripButton>(w).Text);
				Assert.Equal(new[] { "<No Logic Selected>", "<Edit>", "B only" }, Picker(w).Items.Cast<LogicTemplate>().Select(l => l.Name));
				Assert.Equal(-1, ((LogicTemplate)Picker(w).SelectedItem).ID);
				return true;
			});
		}

		[Fact]
		public void TemplateButtonShowsAndHidesTheLiveSettingsWindow_TheEditEntryShowsIt()
		{
			BloodHoundForm form = null;
			Play(w => Assert.True(form.IsDisposed), w =>
			{
				Assert.Null(LiveForm());
				Item<ToolStripButton>(w).PerformClick();
				form = LiveForm();
				// The live window is not modal, works on the chart's template, and for the unlicensed feature set is the player.
				Assert.True(form.Visible && !form.Modal);
				var player = form.Controls.OfType<BloodHoundPlayerControl>().Single();
				Assert.Same(_template, player.Data);
				Item<ToolStripButton>(w).PerformClick();
				Assert.False(form.Visible);
				Pick(w, "<Edit>");
				Assert.True(form.Visible);
				Assert.Same(form, LiveForm());
				Assert.Equal(-1, ((LogicTemplate)Picker(w).SelectedItem).ID);
				return true;
			});
		}

		[Fact]
		public void PickingALogicSelectsItAndReSolvesTheBars_NoLogicAveragesTheSolversAgain()
		{
			Play(w =>
			{
				// No logic: the average of A and B, 0.7, above the long threshold 0.6.
				Assert.Equal(new[] { 0.7 }, Confidences());
				Assert.True(BloodHound.LongSignals[10]);
				Pick(w, "B only");
				Assert.Same(_bOnly, _template.SelectedLogicTemplate);
				Assert.Equal(new[] { 0.5 }, Confidences());
				Assert.False(BloodHound.LongSignals[10]);
				Pick(w, "<No Logic Selected>");
				Assert.Null(_template.SelectedLogicTemplate);
				Assert.Equal(new[] { 0.7 }, Confidences());
				return true;
			});
		}

		[Fact]
		public void ChangesInTheLiveWindow_SolverPropertyAndLogic_ReSolveTheBars()
		{
			Play(w =>
			{
				Item<ToolStripButton>(w).PerformClick();
				var form = LiveForm();
				// A solver's property edited in the grid of the window's solver editor (built, though
				// the player does not show it), which tells the indicator through the window's
				// PropertyChanged event, as the full window does.
				var grid = (PropertyGrid)Field<Control>(form, "_ceSolvers").Controls.Find("_propertyGrid", true).Single();
				grid.SelectedObject = _a;
				Edit(grid, "ValueInSession", 0.3);
				Assert.Equal(0.3, BloodHound.GetSolverValue(_a.ID, NinjaTrader.Cbi.MarketPosition.Long, 20), Digits);
				Assert.Equal(new[] { 0.4 }, Confidences());
				// The logic picked in the player: the bars are solved by it and the chart's picker shows it.
				var logics = form.Controls.OfType<BloodHoundPlayerControl>().Single().Controls.OfType<ComboBox>().Single();
				logics.SelectedItem = _bOnly;
				Assert.Equal(new[] { 0.5 }, Confidences());
				Assert.Same(_bOnly, Picker(w).SelectedItem);
				return true;
			});
		}

		[Fact]
		public void TimeframeAddedInTheLiveWindow_AsksForF5AndStopsSolving_F5ReloadsTheIndicator()
		{
			Play(w =>
			{
				Item<ToolStripButton>(w).PerformClick();
				// A timeframe added with the solver editor's Add > Chart command.
				var editor = Field<Control>(LiveForm(), "_ceSolvers");
				var add = ((ToolStripDropDownButton)Field<ToolStrip>(editor, "_toolStrip").Items["_tsbAdd"]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Chart");
				add.PerformClick();
				Assert.Equal(2, _template.Timeframes.Count);
				var message = BloodHound.DrawObjects.OfType<ITextFixed>().Single();
				Assert.Equal(Tuple.Create("RefreshReqMessage", "Press the F5 key to update BloodHound", TextPosition.Center), Tuple.Create(message.Tag, message.Text, message.TextPosition));
				// Drawn white on black in the middle of the chart.
				Assert.Contains(Color.Black.ToArgb(), Painted(w, 0.5));
				// Solving has stopped: a logic picked is not solved.
				Pick(w, "B only");
				Assert.Equal(new[] { 0.7 }, Confidences());
				return true;
			}, w =>
			{
				var first = BloodHound;
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w, new object[] { new KeyEventArgs(Keys.F5) });
				// A new indicator, on the bars and the template's two timeframes, with its own tool strip items and no message.
				Assert.NotSame(first, BloodHound);
				Assert.Equal(2, BloodHound.BarsArray.Length);
				Assert.Empty(BloodHound.DrawObjects);
				Assert.DoesNotContain(Color.Black.ToArgb(), Painted(w, 0.5));
				Assert.Equal(3, ToolStrip(w).Items.Count);
				Assert.Same(_bOnly, Picker(w).SelectedItem);
				Assert.Equal(new[] { 0.5 }, Confidences());
				return true;
			});
		}

		[Fact]
		public void SolverErrorsAreDrawnAtTheTopRightOfTheChart()
		{
			_template.AddSolver(new TimeSession { Name = "Lost", TradeSession = "No Such Session" });
			Play(w =>
			{
				var error = BloodHound.DrawObjects.OfType<ITextFixed>().Single();
				Assert.Equal(Tuple.Create("ErrorMessage", TextPosition.TopRight), Tuple.Create(error.Tag, error.TextPosition));
				Assert.StartsWith("Errors: [Solver: Lost] ", error.Text);
				// White on red, in the top right corner.
				Assert.Contains(Color.Red.ToArgb(), Painted(w, 0.95));
				Assert.DoesNotContain(Color.Red.ToArgb(), Painted(w, 0.05));
				return true;
			});
		}

		// The colours painted on the chart panel down the column at that fraction of its width.
		static int[] Painted(ChartWindow window, double x)
		{
			Control panel = window.ChartControl.ChartPanel;
			using (var bitmap = new Bitmap(panel.Width, panel.Height))
			{
				panel.DrawToBitmap(bitmap, new Rectangle(Point.Empty, panel.Size));
				return Enumerable.Range(0, panel.Height).Select(i => bitmap.GetPixel((int)(x * panel.Width), i).ToArgb()).Distinct().ToArray();
			}
		}

		// The indicator's properties as a property grid shows them, in a window of the chart.
		static PropertyGrid Grid(ChartWindow window, object selected)
		{
			var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = selected };
			var form = new Form { Text = "Indicator", ClientSize = new Size(420, 500), StartPosition = FormStartPosition.CenterScreen };
			form.Controls.Add(grid);
			form.Show(window);
			return grid;
		}

		static string[] Shown(PropertyGrid grid) => Flatten(Root(grid)).Where(i => i.GridItemType == GridItemType.Property && i.Parent.GridItemType == GridItemType.Category)
			.Select(i => i.Parent.Label.Trim() + ": " + i.Label.Trim()).OrderBy(l => l).ToArray();

		static GridItem Property(PropertyGrid grid, string name) => Flatten(Root(grid)).Single(i => i.PropertyDescriptor?.Name == name && i.Parent.GridItemType == GridItemType.Category);

		// Sets the property as the grid does when the user edits it, and then, for a property marked
		// RefreshProperties.All, reads the properties again, as the platform's grid does (Mono's leaves it out).
		static void Edit(PropertyGrid grid, string name, object value)
		{
			var item = Property(grid, name);
			object[] args = { value, null };
			Assert.True((bool)item.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(item, args), (string)args[1]);
			if (item.PropertyDescriptor.Attributes.Contains(RefreshPropertiesAttribute.All))
				grid.Refresh();
		}

		// Clicks the "..." button of the property, later, from the message loop, as its editor may show a modal dialog.
		static void OpenEditor(PropertyGrid grid, string name)
		{
			grid.SelectedGridItem = Property(grid, name);
			grid.BeginInvoke((Action)(() => Descendants(grid).OfType<Button>().Single(b => b.Visible).PerformClick()));
		}

		static IEnumerable<Control> Descendants(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

		[Fact]
		public void PropertyGridShowsTheSettings_TheRatioAndSoundFileOnlyWhenSwitchedOn()
		{
			Play(w =>
			{
				var grid = Grid(w, BloodHound);
				string[] settings = { "Misc: CalculateOnBarClose", "Misc: Lines", "Misc: MaximumBarsLookBack", "Misc: Plots", "Settings: Play Alert Sound", "Settings: Show Racing Stripes",
					"Settings: Template", "Signals: Compare Long and Short Confidence", "Signals: Long Threshold", "Signals: Short Threshold" };
				Assert.Equal(settings, Shown(grid));
				Edit(grid, "ConfidenceUseCompare", true);
				Edit(grid, "PlayAlertSound", true);
				Assert.Equal(settings.Concat(new[] { "Settings: Alert Sound File", "Signals: Compare Confidence Ratio" }).OrderBy(l => l), Shown(grid));
				Edit(grid, "ConfidenceUseCompare", false);
				Assert.DoesNotContain("Signals: Compare Confidence Ratio", Shown(grid));
				return true;
			});
		}

		[Fact]
		public void PropertyGridEditors_TemplateOpensTheSettingsWindowModally_AlertSoundPicksAFile()
		{
			string sound = Path.Combine(_dir, "alert.wav");
			File.WriteAllBytes(sound, new byte[44]);
			PropertyGrid grid = null;
			Play(w =>
			{
				grid = Grid(w, BloodHound);
				OpenEditor(grid, "Template");
				return true;
			}, w =>
			{
				var form = Dialog(w) as BloodHoundForm;
				if (form == null)
					return false;
				Assert.True(form.Modal);
				Assert.Same(_template, form.Controls.OfType<BloodHoundPlayerControl>().Single().Data);
				form.CancelButton.PerformClick();
				return true;
			}, w =>
			{
				if (Dialog(w) != null)
					return false;
				// Cancelled: the indicator keeps its template.
				Assert.Same(_template, BloodHound.Template);
				Edit(grid, "PlayAlertSound", true);
				OpenEditor(grid, "AlertSound");
				return true;
			}, w =>
			{
				var dialog = Dialog(w);
				if (dialog == null)
					return false;
				// The platform's sound file editor: an open-file dialog, where the file's name is typed and opened.
				Descendants(dialog).OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = sound;
				Descendants(dialog).OfType<Button>().Single(b => b.Text == "Open").PerformClick();
				return true;
			}, w => Dialog(w) == null);
			Assert.Equal(sound, BloodHound.AlertSound);
		}

		static GridItem Root(PropertyGrid grid)
		{
			GridItem item = grid.SelectedGridItem;
			while (item.Parent != null)
				item = item.Parent;
			return item;
		}

		static IEnumerable<GridItem> Flatten(GridItem item) => new[] { item }.Concat(item.GridItems.Cast<GridItem>().SelectMany(Flatten));
	}
}
