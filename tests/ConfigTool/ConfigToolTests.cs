/*
 * Runs the reference-editing tool in process against a Config.xml that each test writes and then
 * reads back. WriteConfig builds the file's References list, Run calls the tool's entry point with
 * command-line arguments and returns what it printed, and References reads the resulting list in
 * order. The constructor's registry value must be in place before any Run call, and Dispose
 * removes both that key and the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace BloodHound.Tests.ConfigTool
{
	// Runs the config tool through its Main, with the platform-folder registry value pointing at a
	// temporary folder that each test makes.
	public class ConfigToolTests : IDisposable
	{
		const string Key = @"Software\NinjaTrader\NinjaTrader 7\{B07E5801-C679-6BDF-3E7A-30D79EF461D7}";
		const string ValueName = "_9FD5023DD8664787AF1497799D612FA6";

		readonly string _platformDir = Path.Combine(Path.GetTempPath(), "nt-" + Guid.NewGuid().ToString("N"));
		string ConfigFile => Path.Combine(_platformDir, "Config.xml");

		public ConfigToolTests()
		{
			Directory.CreateDirectory(_platformDir);
			using (var key = Registry.CurrentUser.CreateSubKey(Key))
				key.SetValue(ValueName, _platformDir);
		}

		public void Dispose()
		{
			// Passing false means no exception is thrown if the key is already gone.
			Registry.CurrentUser.DeleteSubKeyTree(Key, false);
			Directory.Delete(_platformDir, true);
		}

		static string Run(params string[] args)
		{
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut(output);
			try
			{
				// The assembly is found by name and its entry point is given the arguments as a
				// single string array, as Main receives them.
				Assembly.Load("AddNTConfigXmlRef").EntryPoint.Invoke(null, new object[] { args });
			}
			catch (TargetInvocationException e)
			{
				// This unwraps the reflection wrapper so that tests see the tool's own exception,
				// such as the InvalidProgramException below.
				throw e.InnerException;
			}
			finally
			{
				// Console output is restored even when the tool throws, so later tests print to
				// the real console.
				Console.SetOut(console);
			}
			return output.ToString();
		}

		/// <summary>
		/// The nesting is NinjaTrader, Options, References, ArrayOfString, then one string element
		/// per reference.
		/// </summary>
		void WriteConfig(params string[] references) =>
			new XElement("NinjaTrader", new XElement("Options", new XElement("References",
				new XElement("ArrayOfString", references.Select(r => new XElement("string", r)))))).Save(ConfigFile);

		string[] References() =>
			XElement.Load(ConfigFile).Element("Options").Element("References").Element("ArrayOfString")
				.Elements().Select(e => e.Value).ToArray();

		[Fact]
		public void AddListsEachNameUnderBinCustomOnceAndForcesRecompile()
		{
			var custom = Path.Combine(_platformDir, "bin", "Custom");
			WriteConfig(@"C:\Windows\System.dll", Path.Combine(custom, "A.dll"));

			Run("-a", "A.dll", "B.dll");
			Run("-a", "B.dll");

			// Bare names become full paths under bin\Custom, an existing entry is kept as is, and
			// adding B.dll a second time does not duplicate it.
			Assert.Equal(new[] { @"C:\Windows\System.dll", Path.Combine(custom, "A.dll"), Path.Combine(custom, "B.dll") }, References());
			Assert.Equal("True", XElement.Load(ConfigFile).Element("SolraFen").Element("ForceRecompile").Value);
		}

		[Fact]
		public void RemoveDropsEntriesWithThatFileNameInAnyFolder()
		{
			WriteConfig(@"C:\x\A.dll", @"C:\y\A.dll", @"C:\y\a.dll", @"C:\y\B.dll");

			var output = Run("-r", "A.dll");

			// The file name is matched case-sensitively: both A.dll entries go, while a.dll stays.
			Assert.Equal(new[] { @"C:\y\a.dll", @"C:\y\B.dll" }, References());
			Assert.Contains("Removing reference: C:\\x\\A.dll", output);
		}

		[Fact]
		public void OtherFirstArgumentPrintsUsageAndChangesNothing()
		{
			WriteConfig("A.dll");

			var output = Run("-x", "A.dll");

			Assert.StartsWith("Usage: [-a to Add References | -r to Remove References]", output);
			Assert.Equal(new[] { "A.dll" }, References());
		}

		[Fact]
		public void MissingConfigFailsOnAddAndIsSkippedOnRemove()
		{
			var e = Assert.Throws<InvalidProgramException>(() => Run("-a", "A.dll"));
			Assert.Equal("NinjaTrader Config.xml file is missing", e.Message);

			Run("-r", "A.dll");
			Assert.False(File.Exists(ConfigFile));
		}
	}
}
