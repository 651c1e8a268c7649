/*
 * Each test builds or loads BloodHoundTemplate objects, acts on them, and compares the results as
 * text. Tree renders a node and its children recursively, and Describe joins the description,
 * timeframes, solvers and logics into one string, so two templates count as equal when those
 * strings match. xUnit makes a new instance for each test, so the constructor gives every test its
 * own folder and Dispose deletes it. Sample is the shared fixture for the save, editing and
 * timeframe tests. LoadOld wraps each old-file test in a load, integrity check, save and reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using NinjaTrader.Data;
using SolraFen.BloodHound;
using SolraFen.PlatformServices;
using Xunit;

namespace BloodHound.Tests.Template
{
	// Template jobs as the program calls them on BloodHoundTemplate: save and load (plain and black
	// box), upgrading old files, the integrity check and its repairs, and the editing calls. Files
	// go to a temporary folder that each test makes; old files are the hand-written ones in Data/.
	public class BloodHoundTemplateTests : IDisposable
	{
		/// <summary>
		/// The GUID in "N" form (32 hex digits, no dashes) makes the folder name unique, so no two
		/// test instances write to the same folder.
		/// </summary>
		readonly string _dir = Path.Combine(Path.GetTempPath(), "bhtemplate-" + Guid.NewGuid().ToString("N"));

		public BloodHoundTemplateTests() => Directory.CreateDirectory(_dir);

		/// <summary>
		/// xUnit calls Dispose after each test, even after a failed assertion, and the recursive
		/// delete removes every file the test saved.
		/// </summary>
		public void Dispose() => Directory.Delete(_dir, true);

		string InDir(string name) => Path.Combine(_dir, name);

		/// <summary>
		/// Old files are read from Template/Data under the test assembly's base directory, so they
		/// must sit in the build output for the old-file tests to find them.
		/// </summary>
		static string DataFile(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template", "Data", name);

		// A template with four kinds of solver, the default timeframe and a 15-minute one, a logic
		// whose root has solver nodes, a Toggle with an empty Reset slot and a disabled orphan, and
		// an empty logic.
		static BloodHoundTemplate Sample()
		{
			var bt = new BloodHoundTemplate { Description = "sample template" };
			// The default timeframe gets Always and the 15-minute one gets Never, so a round trip
			// shows that each timeframe keeps its own override.
			bt.DefaultTimeframe.CalculateOnBarClose = ECalculateOnBarCloseOverride.Always;
			// Added second, this timeframe is bars index 1, the index the BarLength solver below
			// uses; the timeframe test shows the index follows the position in Timeframes.
			bt.AddTimeframe(new SolverBarsPeriod { ID = PeriodType.Minute, Value = 15, CalculateOnBarClose = ECalculateOnBarCloseOverride.Never });

			var bars = new BarLength { Name = "Bars of 15", BarsIndex = 1, Period = 7, Mode = BarLength.EBarLengthEvalMode.Largest, RangeMax = new IndicatorPriceUnit(12, EMSIndicatorMeasureIn.Ticks) };
			var width = new RegressionChannelWidth { Period = 30, IdealWdith = new IndicatorPriceUnit(9, EMSIndicatorMeasureIn.Ticks), Evaluate = ELongShortEvaluation.LongOnly };
			var level = new IndicatorThreshold { ThresholdB = 0.7, LongValC = 0.25, InvertValue = true };
			// Disabled, so the round trip checks that Enabled false survives; Describe prints
			// Enabled for each solver.
			var trend = new SwingTrend { SwingSensitivity = 5, Enabled = false };
			foreach (var solver in new ConfidenceSolver[] { bars, width, level, trend })
				bt.AddSolver(solver);

			var logic = bt.AddLogicTemplate("Main", "the main logic");
			logic.LongThreshold = 0.65;
			logic.OverrideThresholdSettings = true;
			logic.Zoom = 1.5f;
			var root = new LogicOperationNode(ELogicOperationType.And) { Name = "Result" };
			var toggle = new LogicToggleNode { ValueIfOn = 0.6, ActionSignal = ELTNAction.ForceOn };
			// Slot 0 is assigned by index, not added, because a new Toggle's ChildNodes already
			// holds its slots; slot 1 is left null.
			toggle.ChildNodes[0] = new LogicSolverValueNode(width.ID);
			// Weight, hedge and MaxRangeTransform are set away from their defaults, so Tree, which
			// prints them, would show any value that saving loses.
			root.ChildNodes.Add(new LogicSolverValueNode(bars.ID) { Weight = 0.5, HedgeOperation = EFuzzyHedge.Very, MaxRangeTransform = 0.9 });
			root.ChildNodes.Add(toggle);
			logic.Node = root;
			// This disabled Additive node holds the two solvers that are not used under the root,
			// and it is kept in Orphans, outside the root's tree.
			var orphan = new LogicOperationNode(ELogicOperationType.Additive) { Enabled = false };
			orphan.ChildNodes.Add(new LogicSolverValueNode(level.ID));
			orphan.ChildNodes.Add(new LogicSolverValueNode(trend.ID));
			logic.Orphans = new LogicNodeCollection { orphan };
			// Called only once the tree is built, so every child gets its parent link; the
			// integrity test shows that a node without its parent link is reported.
			logic.SetLogicNodeChildrenToParents();

			bt.AddLogicTemplate("Empty", "");
			return bt;
		}

		static string Tree(LogicNode n, bool ids = true)
		{
			if (n == null)
				return "-";
			// A solver node prints like
			// LogicSolverValueNode#1122:LogicSolverValueNode:on:w1:None:0-1:solver1101, as the
			// version 11 test expects. Passing ids false drops the #ID part, so trees whose nodes
			// carry new IDs can still be compared.
			string text = string.Format("{0}{1}:{2}:{3}:w{4}:{5}:{6}-{7}", n.GetType().Name, ids ? "#" + n.ID : "", n.Name,
				n.Enabled ? "on" : "off", n.Weight, n.HedgeOperation, n.MinRangeTransform, n.MaxRangeTransform);
			if (n is LogicSolverValueNode solverNode)
				text += ":solver" + solverNode.SolverID;
			if (n is LogicOperationNode operation)
				text += ":" + operation.LogicOperationType;
			// Null children print as "-", so an empty Toggle slot still shows in the text and
			// keeps its position.
			if (n.ChildNodes != null)
				text += "(" + string.Join(",", n.ChildNodes.Select(c => Tree(c, ids))) + ")";
			return text;
		}

		/// <summary>
		/// The root tree comes first, then each orphan's tree, joined with commas.
		/// </summary>
		static string Describe(LogicTemplate l) => string.Format("logic #{0} {1} '{2}' {3}/{4} {5} {6} {7} {8}: {9} orphans {10}",
			l.ID, l.Name, l.Description, l.LongThreshold, l.ShortThreshold, l.OverrideThresholdSettings, l.ConfidenceUseCompare,
			l.ConfidenceCompareRatio, l.Zoom, Tree(l.Node), string.Join(",", l.Orphans.Select(o => Tree(o))));

		// The meaningful content: timeframes, solvers (common settings), logics with node trees.
		static string Describe(BloodHoundTemplate bt) => string.Join("\n", new[] { "description " + bt.Description }
			.Concat(bt.Timeframes.Select(t => string.Format("timeframe {0} {1} {2} {3}", t.GetType().Name, t.ID, t.Value, t.CalculateOnBarClose)))
			.Concat(bt.Solvers.Select(s => string.Format("solver {0} #{1} {2} bars{3} {4} {5} {6}", s.GetType().Name, s.ID, s.Name,
				s.BarsIndex, s.Enabled, s.Evaluate, s.InvertValue)))
			.Concat(bt.LogicTemplates.Select(Describe)));

		/// <summary>
		/// Walks the whole logic depth first with an explicit stack, starting from the orphans and
		/// the root. A null root and null child slots are skipped. The order is not tree order, so
		/// callers only test membership or the set of IDs.
		/// </summary>
		static IEnumerable<LogicNode> Nodes(LogicTemplate l)
		{
			var stack = new Stack<LogicNode>(l.Orphans.Concat(new[] { l.Node }).Where(n => n != null));
			while (stack.Count > 0)
			{
				var node = stack.Pop();
				yield return node;
				// The cast lets ?? fall back to an empty array when a node has no ChildNodes
				// collection.
				foreach (var child in (IEnumerable<LogicNode>)node.ChildNodes ?? new LogicNode[0])
					if (child != null)
						stack.Push(child);
			}
		}

		/// <summary>
		/// Fails the test unless the child in that slot is a solver node, and returns it typed for
		/// reading SolverID.
		/// </summary>
		static LogicSolverValueNode SolverNode(LogicNode parent, int index) => Assert.IsType<LogicSolverValueNode>(parent.ChildNodes[index]);

		// Loads an old file, and checks it comes out in today's layout: saved and loaded again, the
		// content is the same and the file says version 12.
		BloodHoundTemplate LoadOld(string name)
		{
			var bt = BloodHoundTemplate.LoadFromFile(DataFile(name));
			// An upgraded file must come out with no integrity issues at all.
			Assert.Empty(bt.CheckIntegrity(out _));
			bt.SaveToFile(InDir(name));
			// The version attribute is read straight from the saved XML, so the test sees what the
			// writer put on disk rather than what the object holds.
			Assert.Equal("12", XElement.Load(InDir(name)).Attribute("version").Value);
			// Describe of the upgraded object must equal Describe of its reload, so the current
			// writer and reader keep everything the upgrade produced.
			Assert.Equal(Describe(bt), Describe(BloodHoundTemplate.LoadFromFile(InDir(name))));
			return bt;
		}

		[Fact]
		public void SaveAndLoadKeepTheContentAndASecondSaveWritesTheSameXml()
		{
			var bt = Sample();
			bt.SaveToFile(InDir("first.xml"));
			var loaded = BloodHoundTemplate.LoadFromFile(InDir("first.xml"));

			Assert.Equal(Describe(bt), Describe(loaded));
			Assert.False(loaded.IsBlackBox);
			Assert.IsType<DefaultPeriod>(loaded.Timeframes[0]);
			Assert.Empty(loaded.CheckIntegrity(out _));
			var bars = Assert.IsType<BarLength>(loaded.Solvers[0]);
			// Settings that belong to one solver type are not in Describe, so each loaded solver's
			// own fields are checked one by one here.
			Assert.Equal(new object[] { 7, BarLength.EBarLengthEvalMode.Largest, 12.0, EMSIndicatorMeasureIn.Ticks },
				new object[] { bars.Period, bars.Mode, bars.RangeMax.Value, bars.RangeMax.MeasureIn });
			var width = Assert.IsType<RegressionChannelWidth>(loaded.Solvers[1]);
			Assert.Equal(new object[] { 30, 9.0 }, new object[] { width.Period, width.IdealWdith.Value });
			var level = Assert.IsType<IndicatorThreshold>(loaded.Solvers[2]);
			Assert.Equal(new[] { 0.7, 0.25 }, new[] { level.ThresholdB, level.LongValC });
			Assert.Equal(5, Assert.IsType<SwingTrend>(loaded.Solvers[3]).SwingSensitivity);
			var toggle = Assert.IsType<LogicToggleNode>(loaded.LogicTemplates.First().Node.ChildNodes[1]);
			Assert.Equal(new object[] { 0.6, ELTNAction.ForceOn }, new object[] { toggle.ValueIfOn, toggle.ActionSignal });

			loaded.SaveToFile(InDir("second.xml"));
			// Saving the loaded copy must give the same text as the first save, so the output
			// depends only on the content and not on whether the object was built in code or
			// loaded.
			Assert.Equal(File.ReadAllText(InDir("first.xml")), File.ReadAllText(InDir("second.xml")));
		}

		[Fact]
		public void ABlackBoxLoadsBackSealedAndOtherFilesAreRefused()
		{
			var bt = Sample();
			bt.SaveToBlackBox(InDir("box.xml"));

			var box = XElement.Load(InDir("box.xml"));
			Assert.Equal("BlackboxTemplate", box.Name.LocalName);
			// "Bars of 15" is a solver name from Sample, so finding it in Contents would mean the
			// solver settings were written in readable form.
			Assert.DoesNotContain("Bars of 15", box.Element("Contents").Value);
			var loaded = BloodHoundTemplate.LoadFromFile(InDir("box.xml"));
			// The loaded template is flagged as a black box, yet Describe still matches, so
			// loading it restores the full content.
			Assert.True(loaded.IsBlackBox);
			Assert.Equal(Describe(bt), Describe(loaded));

			// The code has no check of its own for a foreign root: the serializer refuses it.
			File.WriteAllText(InDir("other.xml"), "<Portfolio><Item>1</Item></Portfolio>");
			Assert.Throws<InvalidOperationException>(() => BloodHoundTemplate.LoadFromFile(InDir("other.xml")));
			File.WriteAllText(InDir("text.xml"), "not a template");
			Assert.Throws<XmlException>(() => BloodHoundTemplate.LoadFromFile(InDir("text.xml")));
			// A file from a later version is refused before any upgrade step runs.
			File.WriteAllText(InDir("newer.xml"), "<BloodHoundTemplate version=\"13\" />");
			var newer = Record.Exception(() => BloodHoundTemplate.LoadFromFile(InDir("newer.xml")));
			// The exception is compared by its full type name instead of Assert.Throws, so the
			// test needs no reference to the assembly that defines it. With the null-conditional,
			// no exception at all gives a failed comparison rather than a NullReferenceException.
			Assert.Equal("System.IO.FileFormatException", newer?.GetType().FullName);
		}

		[Fact]
		public void AVersion1FileGetsTodaysNamesAndKeepsItsLogic()
		{
			var bt = LoadOld("v1.xml");

			// IDs 101 to 103 come from v1.xml, so the upgrade keeps each solver's ID while giving
			// it today's type.
			Assert.Equal(new[] { "RegressionChannelWidth#101", "IndicatorThreshold#102", "BarLength#103" },
				bt.Solvers.Select(s => s.GetType().Name + "#" + s.ID));
			var width = (RegressionChannelWidth)bt.Solvers[0];
			Assert.Equal(new object[] { 9.0, EMSIndicatorMeasureIn.Ticks, 20 }, new object[] { width.IdealWdith.Value, width.IdealWdith.MeasureIn, width.Period });
			var level = (IndicatorThreshold)bt.Solvers[1];
			Assert.Equal(new[] { 0.9, 0.7, 0.3, 0.1, 0.1 }, new[] { level.ThresholdA, level.ThresholdB, level.ThresholdC, level.ThresholdD, level.ThresholdE });
			Assert.Equal(new[] { 1, 0.75, 0.25, 0, 0 }, new[] { level.LongValA, level.LongValB, level.LongValC, level.LongValD, level.LongValE });
			Assert.Equal(new[] { 0, 0.2, 0.8, 1, 1 }, new[] { level.ShortValA, level.ShortValB, level.ShortValC, level.ShortValD, level.ShortValE });
			Assert.Equal(BarLength.EBarLengthEvalMode.Largest, ((BarLength)bt.Solvers[2]).Mode);
			Assert.Equal(ECalculateOnBarCloseOverride.Always, Assert.IsType<DefaultPeriod>(Assert.Single(bt.Timeframes)).CalculateOnBarClose);

			var logic = Assert.Single(bt.LogicTemplates);
			Assert.Equal(new object[] { 201, "Old logic", false }, new object[] { logic.ID, logic.Name, logic.OverrideThresholdSettings });
			Assert.Equal(ELogicOperationType.And, Assert.IsType<LogicOperationNode>(logic.Node).LogicOperationType);
			// The root's children still read solvers 101 and 102, and 103 sits in the only orphan,
			// so the upgrade keeps which solver each node reads.
			Assert.Equal(new[] { 101, 102 }, logic.Node.ChildNodes.Select(n => ((LogicSolverValueNode)n).SolverID));
			Assert.Equal(0.5, logic.Node.ChildNodes[0].Weight);
			Assert.Equal(103, Assert.IsType<LogicSolverValueNode>(Assert.Single(logic.Orphans)).SolverID);
		}

		[Fact]
		public void AVersion5FileKeepsItsRootAndEachOrphanOnce()
		{
			var bt = LoadOld("v5.xml");

			var level = (IndicatorThreshold)bt.Solvers[0];
			Assert.Equal(new[] { 0.3, 0.4, 0.6 }, new[] { level.ThresholdE, level.LongValE, level.ShortValE });
			Assert.Equal(new object[] { "DefaultPeriod", "SolverBarsPeriod", 15, 1 },
				new object[] { bt.Timeframes[0].GetType().Name, bt.Timeframes[1].GetType().Name, bt.Timeframes[1].Value, level.BarsIndex });

			var logic = Assert.Single(bt.LogicTemplates);
			Assert.True(logic.OverrideThresholdSettings);
			Assert.Equal(ELogicOperationType.Or, Assert.IsType<LogicOperationNode>(logic.Node).LogicOperationType);
			Assert.Equal(501, SolverNode(logic.Node, 0).SolverID);
			var toggle = Assert.IsType<LogicToggleNode>(logic.Node.ChildNodes[1]);
			// The Toggle keeps both slots: Input holds solver 502 and the Reset slot stays null.
			Assert.Equal(new object[] { false, 0.7, 2, 502, null }, new object[] { toggle.Enabled, toggle.ValueIfOn, toggle.ChildNodes.Count, SolverNode(toggle, 0).SolverID, toggle.ChildNodes[1] });
			// The orphan repeating a root child and the repeated orphan are dropped; the other stays.
			var orphan = Assert.IsType<LogicOperationNode>(Assert.Single(logic.Orphans));
			Assert.Equal(new object[] { ELogicOperationType.Additive, 502 }, new object[] { orphan.LogicOperationType, SolverNode(orphan, 0).SolverID });
			Assert.DoesNotContain(Nodes(logic), n => n.ID >= 701 && n.ID <= 706);
		}

		[Fact]
		public void Version9And11FilesLoadWithTheirLogic()
		{
			var nine = LoadOld("v9.xml");
			var level = Assert.IsType<IndicatorThreshold>(Assert.Single(nine.Solvers));
			Assert.Equal(new object[] { "Upper", "Lower", 0.05 }, new object[] { level.UserSelectedIndicator.LongPlot, level.UserSelectedIndicator.ShortPlot, level.ThresholdE });
			Assert.Equal(new[] { "Logic nine", "Orphans nine" }, nine.LogicTemplates.Select(l => l.Name));
			var logic = nine.LogicTemplates.First();
			Assert.Equal(new object[] { 0.7, true }, new object[] { logic.LongThreshold, logic.OverrideThresholdSettings });
			Assert.Equal(ELogicOperationType.Ratio, Assert.IsType<LogicOperationNode>(logic.Node).LogicOperationType);
			var toggle = Assert.IsType<LogicToggleNode>(Assert.Single(logic.Node.ChildNodes));
			Assert.Equal(new object[] { 0.6, 2, 901, 2.0, null },
				new object[] { toggle.ValueIfOn, toggle.ChildNodes.Count, SolverNode(toggle, 0).SolverID, toggle.ChildNodes[0].Weight, toggle.ChildNodes[1] });
			// From 9 on, node IDs are made new.
			Assert.DoesNotContain(Nodes(logic), n => n.ID >= 921 && n.ID <= 923);
			var orphansOnly = nine.LogicTemplates.Last();
			// A logic with no root and only orphans still loads and survives the round trip.
			Assert.Null(orphansOnly.Node);
			Assert.Equal(901, Assert.IsType<LogicSolverValueNode>(Assert.Single(orphansOnly.Orphans)).SolverID);

			var eleven = LoadOld("v11.xml");
			Assert.Equal(4, Assert.IsType<BarLength>(Assert.Single(eleven.Solvers)).Period);
			logic = Assert.Single(eleven.LogicTemplates);
			// The full Tree string pins the node IDs, the default name, weight 1, no hedge, the
			// 0-1 range and, for the orphan below, Enabled off.
			Assert.Equal("LogicOperationNode#1121:LogicOperationNode:on:w1:None:0-1:And(LogicSolverValueNode#1122:LogicSolverValueNode:on:w1:None:0-1:solver1101)",
				Tree(logic.Node));
			Assert.Equal("LogicSolverValueNode#1123:LogicSolverValueNode:off:w1:None:0-1:solver1101", Tree(Assert.Single(logic.Orphans)));
		}

		[Fact]
		public void CheckIntegrityFindsEachIssueKindAndRepairMendsTheRepairableOnes()
		{
			var bt = new BloodHoundTemplate();
			var solver = new BarLength();
			bt.AddSolver(solver);
			// The SwingTrend reuses the BarLength's ID, which produces the duplicate solver ID
			// issue.
			bt.AddSolver(new SwingTrend { ID = solver.ID });
			var logic = bt.AddLogicTemplate("Broken", "");
			var unlinkedParent = new LogicSolverValueNode(solver.ID);
			// solver.ID + 1 names no solver in the template, so this node sits in one of the Or
			// root's slots while referring to a missing solver.
			var missingInVariableSlot = new LogicSolverValueNode(solver.ID + 1);
			var inputMissing = new LogicToggleNode();
			// An ID of -1 refers to no solver; this one fills the Toggle's input slot.
			inputMissing.ChildNodes[0] = new LogicSolverValueNode(-1);
			var shortOfInputs = new LogicToggleNode();
			var unlinkedTemplate = new LogicSolverValueNode(solver.ID);
			// Clearing the Toggle's slots and adding one child leaves it with fewer children than
			// it needs.
			shortOfInputs.ChildNodes.Clear();
			shortOfInputs.ChildNodes.Add(unlinkedTemplate);
			var root = new LogicOperationNode(ELogicOperationType.Or);
			root.ChildNodes.AddRange(new LogicNode[] { unlinkedParent, missingInVariableSlot, inputMissing, shortOfInputs });
			logic.Node = root;
			logic.Orphans = new LogicNodeCollection { new LogicSolverValueNode(-1) };
			logic.SetLogicNodeChildrenToParents();
			// The parent link is removed only after SetLogicNodeChildrenToParents has run, so this
			// one node alone lacks it.
			unlinkedParent.ParentNodes.Clear();
			unlinkedTemplate.LogicTemplate = null;
			var other = bt.AddLogicTemplate("Other", "");
			// A clone of the root goes into a second logic as an orphan; the expected issues
			// include one multiple-instances issue.
			other.Orphans = new LogicNodeCollection { (LogicNode)root.Clone() };

			var issues = bt.CheckIntegrity(out _);
			// The names are sorted, so the order in which CheckIntegrity reports them does not
			// matter; a kind found more than once appears once per issue.
			Assert.Equal(new[] { "IntegrityDuplicateSolverID", "IntegrityLogicNodeInsufficientChildren", "IntegrityLogicNodeMultipleInstances",
				"IntegrityLogicSolverReferencingMissingSolver", "IntegrityLogicSolverReferencingMissingSolver", "IntegrityLogicSolverReferencingMissingSolver",
				"IntegrityMissingParentLink", "IntegrityMissingTemplateLink" }, issues.Select(i => i.GetType().Name).OrderBy(n => n));

			// Only issues that call themselves repairable are mended, each Repair must return
			// true, and the issue's message is shown if one fails.
			foreach (var issue in issues.Where(i => i.IsRepairable(true)))
				Assert.True(issue.Repair(null, true, bt), issue.Message);

			// Left: what cannot be mended, including the orphan that refers to no solver.
			Assert.Equal(new[] { "IntegrityDuplicateSolverID", "IntegrityLogicNodeMultipleInstances", "IntegrityLogicSolverReferencingMissingSolver" },
				bt.CheckIntegrity(out _).Select(i => i.GetType().Name).OrderBy(n => n));
			// The bad node in the Or root's list is removed and the list closes up. In the Toggle
			// the bad input is set to null instead, and the short Toggle is padded with null to
			// two slots.
			Assert.Equal(new LogicNode[] { unlinkedParent, inputMissing, shortOfInputs }, root.ChildNodes);
			Assert.Equal(new LogicNode[] { null, null }, inputMissing.ChildNodes);
			Assert.Equal(new LogicNode[] { unlinkedTemplate, null }, shortOfInputs.ChildNodes);
			// Repair restored the parent link and the template link that were cut above.
			Assert.Contains(root, unlinkedParent.ParentNodes);
			Assert.Same(logic, unlinkedTemplate.LogicTemplate);
		}

		[Fact]
		public void LogicTemplatesAreAddedDuplicatedAndRemoved()
		{
			var bt = Sample();
			var main = bt.LogicTemplates.First();
			// A root child is disabled first, so the copy must keep Enabled flags as well as the
			// shape.
			main.Node.ChildNodes[1].Enabled = false;
			var before = Describe(main);

			var copy = bt.DuplicateLogicTemplate("Copy", main);

			Assert.Equal("Copy", copy.Name);
			Assert.Same(copy, bt.GetLogicTemplate(copy.ID));
			Assert.Equal(3, bt.LogicTemplates.Count());
			// Trees are compared without IDs, because the copy's nodes get new ones; that is
			// checked below.
			Assert.Equal(Tree(main.Node, false), Tree(copy.Node, false));
			Assert.Equal(main.Orphans.Select(o => Tree(o, false)), copy.Orphans.Select(o => Tree(o, false)));
			Assert.False(copy.Node.ChildNodes[1].Enabled);
			Assert.False(copy.Orphans[0].Enabled);
			// No node ID may be shared between the copy and its source.
			Assert.Empty(Nodes(copy).Select(n => n.ID).Intersect(Nodes(main).Select(n => n.ID)));
			Assert.All(Nodes(copy), n => Assert.Same(copy, n.LogicTemplate));
			Assert.Empty(bt.CheckIntegrity(out _));
			// Duplicating must leave the source logic unchanged.
			Assert.Equal(before, Describe(main));

			bt.SelectedLogicTemplate = copy;
			bt.RemoveLogicTemplate(copy);
			// Removing the selected logic resets SelectedLogicID to -1.
			Assert.Equal(-1, bt.SelectedLogicID);
			Assert.Null(bt.GetLogicTemplate(copy.ID));
			// The overload taking an ID removes the same way as the one taking the object.
			bt.RemoveLogicTemplate(main.ID);
			Assert.Equal(new[] { "Empty" }, bt.LogicTemplates.Select(l => l.Name));
		}

		[Fact]
		public void SolversAddedInsertedAndRemovedOnALoadedTemplateTakeTheirNodesAlong()
		{
			// The template is saved and reloaded first, so the editing calls are checked on what
			// the loader builds, not only on objects made in code.
			Sample().SaveToFile(InDir("solvers.xml"));
			var bt = BloodHoundTemplate.LoadFromFile(InDir("solvers.xml"));
			int[] ids = bt.Solvers.Select(s => s.ID).ToArray();
			var added = new BarLength();
			var inserted = new SwingTrend();

			// AddSolver returns the new solver's index: the loaded template holds four solvers, so
			// it lands at 4.
			Assert.Equal(4, bt.AddSolver(added));
			bt.InsertSolver(0, inserted);
			Assert.Equal(new[] { inserted.ID }.Concat(ids).Concat(new[] { added.ID }), bt.Solvers.Select(s => s.ID));
			Assert.Same(added, bt.GetSolverFromID(added.ID));

			var logic = bt.LogicTemplates.First();
			var toggle = logic.Node.ChildNodes[1];
			// ids[1] is the RegressionChannelWidth read by the Toggle's input slot.
			bt.RemoveSolver(bt.GetSolverFromID(ids[1]));
			// The Toggle's Input slot is emptied, not closed up.
			Assert.Equal(new LogicNode[] { null, null }, toggle.ChildNodes);
			// ids[0] is the BarLength, a plain child of the And root. Its node is removed and the
			// list closes up, which leaves only the Toggle.
			bt.RemoveSolverAt(bt.Solvers.IndexOf(bt.GetSolverFromID(ids[0])));
			Assert.Equal(new[] { toggle }, logic.Node.ChildNodes);
			// ids[2] is the IndicatorThreshold inside the orphan; afterwards the orphan holds only
			// the SwingTrend's node.
			bt.RemoveSolver(bt.GetSolverFromID(ids[2]));
			Assert.Equal(new[] { ids[3] }, logic.Orphans[0].ChildNodes.Select(n => ((LogicSolverValueNode)n).SolverID));

			Assert.Equal(new[] { inserted.ID, ids[3], added.ID }, bt.Solvers.Select(s => s.ID));
			Assert.Empty(bt.CheckIntegrity(out _));
		}

		[Fact]
		public void RemovingATimeframeTakesItsSolversAndShiftsHigherOnesDown()
		{
			var bt = Sample();
			var fifteen = bt.Timeframes[1];
			// Added after the 15-minute timeframe, hour and day become bars indexes 2 and 3.
			var hour = new SolverBarsPeriod { ID = PeriodType.Minute, Value = 60 };
			var day = new SolverBarsPeriod { ID = PeriodType.Day, Value = 1 };
			bt.AddTimeframe(hour);
			bt.AddTimeframe(day);
			var onHour = new BarLength { BarsIndex = 2 };
			var onDay = new SwingTrend { BarsIndex = 3 };
			bt.AddSolver(onHour);
			bt.AddSolver(onDay);
			var logic = bt.LogicTemplates.First();
			int barsID = bt.Solvers[0].ID;

			// CanRemoveTimeframe is false for the default timeframe, and for the 15-minute one
			// because the BarLength still uses index 1.
			Assert.False(bt.CanRemoveTimeframe(bt.DefaultTimeframe));
			Assert.False(bt.CanRemoveTimeframe(fifteen));
			Assert.Equal(2, bt.GetBarsIndexFromTimeframe(hour));

			// This removes the timeframe together with its BarLength and that solver's node in the
			// logic, and lowers the higher indexes: 2 becomes 1 and 3 becomes 2.
			bt.RemoveTimeframeAndChildren(fifteen);

			Assert.Equal(new[] { bt.DefaultTimeframe, hour, day }, bt.Timeframes);
			Assert.Null(bt.GetSolverFromID(barsID));
			Assert.Equal(new[] { 1, 2 }, new[] { onHour.BarsIndex, onDay.BarsIndex });
			// Sample's three remaining solvers stay on index 0.
			Assert.All(bt.Solvers.Take(3), s => Assert.Equal(0, s.BarsIndex));
			Assert.DoesNotContain(logic.Node.ChildNodes, n => n is LogicSolverValueNode s && s.SolverID == barsID);
			Assert.Empty(bt.CheckIntegrity(out _));

			// Day is now index 2 and still used by onDay, so it can be removed only once that
			// solver is gone.
			Assert.False(bt.CanRemoveTimeframe(day));
			bt.RemoveSolver(onDay);
			Assert.True(bt.CanRemoveTimeframe(day));
			// The overload taking a bars index removes the timeframe at index 2, which is now day.
			bt.RemoveTimeframeAndChildren(2);
			Assert.Equal(new[] { bt.DefaultTimeframe, hour }, bt.Timeframes);
			Assert.Equal(1, onHour.BarsIndex);
		}
	}
}
