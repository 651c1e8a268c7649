using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using BloodHound.Tests.Licensing;
using com.garravan.Client.Gui;
using SolraFen.BloodHound;
using SolraFen.BloodHound.NodeGraph;
using SolraFen.Controls;
using SolraFen.GarraVan;
using SolraFen.NodeGraph;
using Xunit;

namespace BloodHound.Tests.Editor
{
	// The template editor's screens as the program opens them, under Xvfb: the form (unlicensed, so
	// the player), its licence menu, and, behind the licence check, the editor's parts built by the
	// tests themselves. Modal windows are driven from their own message loop, as a user would.
	[Collection("licence server")]
	public class EditorTests : IDisposable
	{
		readonly string _file = "editor-" + Guid.NewGuid().ToString("N") + ".bht";
		readonly List<Form> _windows = new List<Form>();

		string FilePath => Path.Combine(BloodHoundTemplate.WorkingDirectory, _file);

		public void Dispose()
		{
			foreach (var window in _windows)
				window.Dispose();
			File.Delete(FilePath);
		}

		static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

		static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control => All(parent).OfType<T>().Single(c => match == null || match(c));

		static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

		T Shown<T>(T window) where T : Form
		{
			_windows.Add(window);
			window.Show();
			Application.DoEvents();
			return window;
		}

		// Runs what opens a modal window (dialog, message box) and plays the steps on the window on
		// top, from that window's own message loop: each step waits until it returns true. The
		// steps' windows must close by themselves; one still open after them (or one opened when
		// there are no steps) fails the test.
		static void Play(Action open, params Func<Form, bool>[] steps)
		{
			var before = Application.OpenForms.Cast<Form>().ToList();
			int done = 0;
			Exception failure = null;
			var clock = Stopwatch.StartNew();
			var timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				var opened = Application.OpenForms.Cast<Form>().Where(f => f.Visible && !before.Contains(f)).ToList();
				try
				{
					if (done < steps.Length && opened.Count > 0 && steps[done](opened.Last()))
					{
						done++;
						clock.Restart();
					}
				}
				catch (Exception exception)
				{
					failure = exception;
				}
				if (opened.Count > 0 && (failure != null || clock.Elapsed > TimeSpan.FromSeconds(done < steps.Length ? 30 : 2)))
				{
					if (done == steps.Length)
						failure = failure ?? new Exception("Left open: " + string.Join(", ", opened.Select(f => f.Text)));
					timer.Stop();
					opened.AsEnumerable().Reverse().ToList().ForEach(f => f.Close());
				}
			};
			timer.Start();
			open();
			timer.Dispose();
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
			Assert.Equal(steps.Length, done);
		}

		// A message box, answered with the button of that text; its caption and text go to text.
		static Func<Form, bool> Answer(string button, Action<string> text = null) => box =>
		{
			text?.Invoke(box.Text + ": " + Field<string>(box, "msgbox_text"));
			Find<Button>(box, b => b.Text.Replace("&", "") == button).PerformClick();
			return true;
		};

		// The file dialog: types the path and presses its Open or Save button.
		static Func<Form, bool> PickFile(string path, string button) => dialog =>
		{
			Find<ComboBox>(dialog, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
			Find<Button>(dialog, b => b.Text.Replace("&", "") == button).PerformClick();
			return true;
		};

		// A template as a user makes one: two solvers, a logic "Trend" with a node per solver not
		// yet linked, and a logic "Range" whose result is the first solver.
		static BloodHoundTemplate NewTemplate()
		{
			var template = new BloodHoundTemplate();
			var direction = new BarDirection();
			var length = new BarLength();
			template.AddSolver(direction);
			template.AddSolver(length);
			var trend = template.AddLogicTemplate("Trend", "");
			trend.Orphans = new LogicNodeCollection(new[] { new LogicSolverValueNode(direction.ID) { X = 20, Y = 40 }, new LogicSolverValueNode(length.ID) { X = 20, Y = 500 } });
			trend.RootX = 700;
			trend.RootY = 100;
			template.AddLogicTemplate("Range", "").Node = new LogicSolverValueNode(direction.ID);
			template.SelectedLogicID = trend.ID;
			return template;
		}

		[Fact]
		public void UnlicensedFormShowsThePlayerThatOpensATemplateAndPicksItsLogic()
		{
			var saved = NewTemplate();
			saved.SaveToFile(FilePath);
			var template = new BloodHoundTemplate();
			var form = Shown(new BloodHoundForm(template, true));
			var logics = new List<string>();
			form.LogicChanged += (sender, e) => logics.Add(e.LogicTemplate.Name);

			var player = Find<BloodHoundPlayerControl>(form);
			Assert.True(player.Visible);
			Assert.DoesNotContain(form.Controls.Cast<Control>(), c => c is Panel && c.Name == "_pnlMain");
			Play(() => Find<Button>(player, b => b.Name == "_btnOpen").PerformClick(), PickFile(FilePath, "Open"));

			Assert.Equal(_file, template.TemplatesFile);
			Assert.Equal(saved.Solvers.Select(s => s.ID), template.Solvers.Select(s => s.ID));
			var picker = Find<ComboBox>(player);
			Assert.Equal(new[] { "Trend", "Range" }, picker.Items.Cast<LogicTemplate>().Select(l => l.Name));
			picker.SelectedIndex = 1;
			Assert.Equal("Range", template.SelectedLogicTemplate.Name);
			Assert.Equal(new[] { "Range" }, logics);
		}

		static ToolStripItem Menu(Form form, string menu, string item) => ((ToolStripMenuItem)form.MainMenuStrip.Items[menu]).DropDownItems[item];

		[Fact]
		public void HelpMenuManagesAndBuysTheLicenceWhoseUpdatesReachTheFormWhileItIsOpen()
		{
			var form = Shown(new BloodHoundForm(new BloodHoundTemplate(), true));
			string status = null, refusal = null;
			Play(() => Menu(form, "helpToolStripMenuItem", "manageLicenseToolStripMenuItem").PerformClick(),
				wizard =>
				{
					status = string.Join(" ", Find<ListView>(wizard).Items.Cast<ListViewItem>().SelectMany(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>()).Select(s => s.Text));
					Find<RadioButton>(wizard, r => r.Name == "actionThisComputerRadioButton").Checked = true;
					Find<TextBox>(wizard, t => t.Name == "actionLicenseIDTextBox").Text = "42";
					Find<TextBox>(wizard, t => t.Name == "actionPasswordTextBox").Text = "secret";
					Find<Button>(wizard, b => b.Name == "mainNextButton").PerformClick();
					return true;
				},
				wizard =>
				{
					if (Find<TabControl>(wizard).SelectedTab.Name != "activationFailedTabPage")
						return false;
					refusal = Find<TextBox>(wizard, t => t.Name == "requestErrorTextBox").Text;
					wizard.Close();
					return true;
				});
			// The wizard is the product licence's, set to call the licence server stand-in; the
			// product's author key is an envelope this build refuses (DESIGN decision 2), so the
			// activation stops at the key before any call.
			var manager = LicenseManagerController.GetLicenseManager(typeof(BloodHoundLicenseConfiguration));
			Assert.Contains("No valid license", status);
			Assert.Contains("Type of Action: OnlineActivation", refusal);
			Assert.Contains("Error 9003: Invalid client key provided", refusal);
			Assert.Equal(new Uri("http://127.0.0.1:" + LicenseServerFixture.Port + "/solo/webservices/XmlActivationService.asmx"), Field<LicensingGui>(manager, "_licensingGui").XmlActivationServiceUri);

			// No browser here: the link the menu opens is refused by the process start.
			Assert.Throws<Win32Exception>(() => Menu(form, "helpToolStripMenuItem", "buyNowToolStripMenuItem").PerformClick());

			Func<bool> subscribed = () => ((Delegate)typeof(SolraFen.GarraVan.LicenseManager).GetField("NotifyLicenseUpdate", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager))
				?.GetInvocationList().Any(d => d.Target == form && d.Method.Name == "LM_NotifyLicenseUpdate") == true;
			Assert.True(subscribed());
			form.Close();
			Assert.False(subscribed());
		}

		[Fact]
		public void SolversTreeAddsCopiesMovesAndDeletesSolversAndTimeframesButNoSolverInUse()
		{
			var template = NewTemplate();
			var form = new BloodHoundForm(template, true);
			_windows.Add(form);
			var events = new List<(string, object)>();
			form.SolverAdded += (sender, e) => events.Add(("added", e.Solver));
			form.SolverMoved += (sender, e) => events.Add(("moved", e.Solver));
			form.SolverRemoved += (sender, e) => events.Add(("removed", e.Solver));
			form.BarsPeriodAdded += (sender, e) => events.Add(("timeframe added", e.BarsIndex));
			form.BarsPeriodRemoved += (sender, e) => events.Add(("timeframe removed", e.BarsIndex));
			// The form's own solvers tree, offering what a licence with every solver would.
			var editor = Field<RuntimeGroupCollectionEditor>(form, "_ceSolvers");
			editor.InitNewTypes(BloodHoundTemplate.GetSolverTypes().Select(t => new RuntimeGroupEditorInstantiationType(t, t.Name, "")).ToList());
			var tree = Field<TreeView>(editor, "_tree");
			Func<object, TreeNode> node = tag => tree.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>())).Single(n => n.Tag == tag);
			Action<object, string> click = (tag, button) => { tree.SelectedNode = node(tag); Field<ToolStripItem>(editor, button).PerformClick(); };
			Action<object, object> add = (tag, what) => { tree.SelectedNode = node(tag); Field<ToolStripDropDownItem>(editor, "_tsbAdd").DropDownItems.Cast<ToolStripItem>().Single(i => what is Type ? i.Tag == what : i.Text == "Chart").PerformClick(); };
			ConfidenceSolver direction = template.Solvers[0], length = template.Solvers[1];

			add(template.Timeframes[0], typeof(BarLength));
			var added = template.Solvers[2];
			click(added, "_tsbCopy");
			var copy = template.Solvers[3];
			Assert.IsType<BarLength>(copy);
			Assert.NotEqual(added.ID, copy.ID);
			click(copy, "_tsbMoveUp");
			Assert.Equal(new[] { direction, length, copy, added }, template.Solvers);
			add(copy, "Chart");
			Assert.Equal(2, template.Timeframes.Count);
			click(added, "_tsbMoveDown");
			Assert.Equal(1, added.BarsIndex);

			// In use by a logic: the form refuses, naming the logics.
			string refusal = null;
			Play(() => click(direction, "_tsbDelete"), Answer("OK", text => refusal = text));
			Assert.Contains("Trend", refusal);
			Assert.Contains(direction, template.Solvers);
			click(template.Timeframes[0], "_tsbDelete");
			Assert.Equal(2, template.Timeframes.Count);
			click(copy, "_tsbDelete");
			click(template.Timeframes[1], "_tsbDelete");
			Assert.Equal(new[] { direction, length }, template.Solvers);
			Assert.Single(template.Timeframes);
			Assert.Equal(new (string, object)[] { ("added", added), ("added", copy), ("moved", copy), ("timeframe added", 1), ("moved", added), ("removed", copy), ("removed", added), ("timeframe removed", 1) }, events);
		}

		// Calls a control's own On... method, which raises its event.
		static void Raise(Control control, string on, EventArgs e) => control.GetType().GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });

		static Point Centre(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		// The mouse on the graph, at points of the control: pressed at one, moved to the other and
		// released there.
		static void Drag(NodeGraphPanel graph, Point from, Point to)
		{
			foreach (var (on, at) in new[] { ("OnMouseDown", from), ("OnMouseMove", to), ("OnMouseUp", to) })
				Raise(graph, on, new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
		}

		// A node's body or title, as a point of the graph control.
		static Point Body(NodeGraphPanel graph, NodeGraphNode node) => graph.ViewToControl(Centre(node.HitContentRectangle));

		static Point Title(NodeGraphPanel graph, NodeGraphNode node) => graph.ViewToControl(Centre(node.HitTitleRectangle));

		static void Click(NodeGraphPanel graph, Point at) => Drag(graph, at, at);

		// The logic editor on the template's "Trend" logic, in a window of its own, with its graph.
		(LogicTemplateEditorControl, NodeBHGraphPanel) Editor(BloodHoundTemplate template)
		{
			var editor = new LogicTemplateEditorControl(template) { Dock = DockStyle.Fill };
			var window = new Form { ClientSize = new Size(1000, 700) };
			window.Controls.Add(editor);
			Shown(window);
			return (editor, Field<NodeBHGraphPanel>(editor, "_crtNodes"));
		}

		[Fact]
		public void LogicEditorAddsLinksUnlinksAndDeletesNodesButNotTheResultRenamesALogicAndSetsItsThresholds()
		{
			var template = NewTemplate();
			var trend = template.SelectedLogicTemplate;
			var (editor, graph) = Editor(template);
			var changes = new List<LogicTemplate>();
			editor.LogicChanged += (sender, e) => changes.Add(e.LogicTemplate);
			var result = graph.View.NodeCollection.OfType<NodeBHRootNode>().Single();
			var solvers = graph.View.NodeCollection.OfType<NodeBHSolverNode>().ToList();

			Field<ToolStripItem>(editor, "_mnuAnd").PerformClick();
			var and = graph.View.NodeCollection.OfType<NodeBHOperationalNode>().Single();
			Assert.Equal(ELogicOperationType.And, and.LogicOperationType);
			Assert.Contains(and.LogicNode, trend.Orphans);
			Drag(graph, Body(graph, solvers[0]), Body(graph, and));
			Drag(graph, Body(graph, solvers[1]), Body(graph, and));
			Drag(graph, Body(graph, and), Body(graph, result));
			Assert.Same(and.LogicNode, trend.Node);
			Assert.Equal(solvers.Select(s => s.LogicNode), and.LogicNode.ChildNodes.Where(c => c != null));
			Assert.Empty(trend.Orphans);

			// Unlinking: the link from the second solver dragged off into empty space.
			var link = graph.View.Links.Single(l => l.Input.Parent == solvers[1]);
			Point from = Centre(link.Input.DrawAreaControlSpace), to = Centre(link.Output.DrawAreaControlSpace);
			Drag(graph, new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2), new Point(-2000, -2000));
			Assert.DoesNotContain(solvers[1].LogicNode, and.LogicNode.ChildNodes);
			Assert.Contains(solvers[1].LogicNode, trend.Orphans);

			// Deleting: the second solver's node goes, the result stays.
			foreach (var node in new NodeGraphNode[] { solvers[1], result })
			{
				Click(graph, Title(graph, node));
				Field<ToolStripItem>(editor, "_tsDelete").PerformClick();
			}
			Assert.Equal(new HashSet<NodeGraphNode> { result, solvers[0], and }, graph.View.NodeCollection.ToHashSet());
			Assert.Empty(trend.Orphans);
			Assert.Same(and.LogicNode, trend.Node);

			// A node in error shows its error when the mouse is over it.
			typeof(LogicNode).GetProperty("RecoverableException").SetValue(solvers[0].LogicNode, new BloodHoundRecoverableException("No bars yet"));
			Raise(graph, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, Body(graph, solvers[0]).X, Body(graph, solvers[0]).Y, 0));
			Assert.Equal("No bars yet", Field<ToolTipData>(graph, "_curToolTip").Description);

			// Renaming, as typed into the name box, and the thresholds.
			var name = Field<ComboBox>(editor, "_cmbName");
			Raise(name, "OnTextUpdate", EventArgs.Empty);
			name.Text = "Uptrend";
			Raise(name, "OnSelectionChangeCommitted", EventArgs.Empty);
			Assert.Equal("Uptrend", trend.Name);
			Assert.Equal("Uptrend", name.Text);
			Field<CheckBox>(editor, "_chkOverrideThreshold").Checked = true;
			Field<NumericUpDown>(editor, "_updnLongThreshold").Value = 0.7m;
			Field<CheckBox>(editor, "_chkLockShortLongThreshold").Checked = false;
			Field<NumericUpDown>(editor, "_updnShortThreshold").Value = 0.4m;
			Field<CheckBox>(editor, "_chkCompareLongShort").Checked = true;
			Field<NumericUpDown>(editor, "_updnCompareRatio").Value = 2m;
			Assert.Equal((true, 0.7, 0.4, true, 2.0), (trend.OverrideThresholdSettings, trend.LongThreshold, trend.ShortThreshold, trend.ConfidenceUseCompare, trend.ConfidenceCompareRatio));
			Assert.NotEmpty(changes);
			Assert.All(changes, logic => Assert.Same(trend, logic));
		}

		[Fact]
		public void WeightSliderSetsWeightRangeHedgesAndPlotColour()
		{
			var template = NewTemplate();
			var (editor, graph) = Editor(template);
			PropertyValueChangedEventArgs notice = null;
			int notices = 0;
			editor.LogicNodePropertyChanged += (sender, e) => { notice = e; notices++; };
			var solver = graph.View.NodeCollection.OfType<NodeBHSolverNode>().First();
			Click(graph, Title(graph, solver));
			var slider = Field<WeightSliderControl>(editor, "_weightSelectedNode");
			Assert.Same(solver, slider.Node);

			Field<NumericUpDown>(slider, "_udMultiplier").Value = 2.5m;
			Field<TextBox>(slider, "_txtMin").Text = "0.25";
			Field<TextBox>(slider, "_txtMax").Text = "0.75";
			foreach (var hedge in new[] { "_mnuNot", "_mnuVery", "_mnuSomewhat" })
				Field<ToolStripItem>(slider, hedge).PerformClick();
			var node = solver.LogicNode;
			Assert.Equal((2.5, 0.25, 0.75, EFuzzyHedge.Not | EFuzzyHedge.Somewhat), (node.Weight, node.MinRangeTransform, node.MaxRangeTransform, node.HedgeOperation));

			// The plot colour: the first swatch of the colour drop-down, under the "None" cell.
			var palette = ((ColorDropDown)Field<ToolStripMenuItem>(slider, "_mnuColorPlot").DropDown).ColorPalette;
			foreach (var on in new[] { "OnMouseDown", "OnMouseUp" })
				Raise(palette, on, new MouseEventArgs(MouseButtons.Left, 1, 8, 32, 0));
			Assert.Equal(Color.DarkGreen, solver.PlotColor);
			Assert.Equal((1, null), (notices, notice));
		}

		[Fact]
		public void TruthTableAddsRowsRefusesADuplicateReturnsTheTableOnOkAndLeavesItOnCancel()
		{
			var inputs = new Dictionary<string, bool> { { "A", true }, { "B", true } };
			var table = new TruthTable { new TruthTableRow { Signaled = new HashSet<string> { "A" }, Output = 0.5 } };
			Func<Form, DataGridView> grid = dialog => Find<DataGridView>(dialog);
			Func<Form, string, Button> button = (dialog, text) => Find<Button>(dialog, b => b.Text.Replace("&", "") == text);
			Func<Func<Form, bool>[], (TruthTableForm, DialogResult)> edit = steps =>
			{
				var form = new TruthTableForm(inputs, table);
				_windows.Add(form);
				var result = DialogResult.None;
				Play(() => result = form.ShowDialog(), steps);
				return (form, result);
			};
			// Two new rows, the first a duplicate of the table's row: OK is refused, Cancel leaves.
			string refusal = null;
			var (cancelled, cancel) = edit(new Func<Form, bool>[]
			{
				dialog =>
				{
					Assert.Equal(new[] { "Description", "A", "B", "Output" }, grid(dialog).Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
					button(dialog, "Add Row").PerformClick();
					button(dialog, "Add Row").PerformClick();
					grid(dialog).Rows[1].Cells["A"].Value = true;
					grid(dialog).Rows[2].Cells["B"].Value = true;
					dialog.BeginInvoke((Action)button(dialog, "OK").PerformClick);
					return true;
				},
				Answer("OK", text => refusal = text),
				dialog =>
				{
					Assert.Equal("Duplicate row", grid(dialog).Rows[1].ErrorText);
					button(dialog, "Cancel").PerformClick();
					return true;
				},
			});
			Assert.Contains("duplicate rows", refusal);
			Assert.Equal(DialogResult.Cancel, cancel);
			Assert.False(cancelled.Visible);
			Assert.Single(table);

			var (accepted, ok) = edit(new Func<Form, bool>[]
			{
				dialog =>
				{
					button(dialog, "Add Row").PerformClick();
					grid(dialog).Rows[1].Cells["A"].Value = true;
					grid(dialog).Rows[1].Cells["B"].Value = true;
					button(dialog, "OK").PerformClick();
					return true;
				},
			});
			Assert.Equal(DialogResult.OK, ok);
			Assert.Equal(new[] { ("A", 0.5), ("A B", 1.0) }, accepted.TruthTable.Select(r => (string.Join(" ", r.Signaled.OrderBy(s => s)), r.Output)));
			Assert.Single(table);
		}

		[Fact]
		public void FormOpensSavesSavesAsAndClearsTheTemplateAndOkClosesIt()
		{
			var saved = NewTemplate();
			saved.Description = "first";
			saved.SaveToFile(FilePath);
			var other = "editor-" + Guid.NewGuid().ToString("N") + ".bht";
			var otherPath = Path.Combine(BloodHoundTemplate.WorkingDirectory, other);
			var template = new BloodHoundTemplate();
			var form = Shown(new BloodHoundForm(template, true));
			try
			{
				// The templates folder's files are on the File menu. Save, Save As and Clear are the
				// editor's, behind the licence check: hidden here, their menu items work as ever.
				Play(() => Menu(form, "_tsFile", _file).PerformClick());
				Assert.Equal((_file, "first", 2), (template.TemplatesFile, template.Description, template.Solvers.Count));
				Field<TextBox>(form, "_txtDescription").Text = "second";
				Play(() => Menu(form, "_tsFile", "_miSave").PerformClick());
				Assert.Equal("second", BloodHoundTemplate.LoadFromFile(FilePath).Description);

				Play(() => Menu(form, "_tsFile", "_miSaveAs").PerformClick(), PickFile(otherPath, "Save"));
				Assert.Equal(other, template.TemplatesFile);
				Assert.Equal(2, BloodHoundTemplate.LoadFromFile(otherPath).Solvers.Count);

				string question = null;
				Play(() => Menu(form, "_tsEdit", "_miClear").PerformClick(), Answer("Yes", text => question = text));
				Assert.Contains("clear", question);
				Assert.True(template.IsEmpty);
				Assert.Equal(("", -1), (template.TemplatesFile, template.SelectedLogicID));

				var ok = Field<Button>(form, "_btnOk");
				Assert.True(form.ClientRectangle.Contains(form.RectangleToClient(ok.RectangleToScreen(ok.ClientRectangle))));
				Play(ok.PerformClick);
				Assert.Equal(DialogResult.OK, form.DialogResult);
				Assert.False(form.Visible);
			}
			finally
			{
				File.Delete(otherPath);
			}
		}
	}
}
