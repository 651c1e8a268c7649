using System.Diagnostics;

namespace ns1
{
	/// <summary>
	/// Runs a program with its arguments and keeps what it wrote to standard output.
	/// </summary>
	internal class Class3
	{
		private string arguments = "";

		private string program = "";

		private string workingDirectory = "";

		private string output = "";

		public void method_0(string arguments)
		{
			this.arguments = arguments;
		}

		public void method_1(string program)
		{
			this.program = program;
		}

		/// <summary>
		/// The folder the program runs in; empty keeps the current one.
		/// </summary>
		public void method_3(string workingDirectory)
		{
			this.workingDirectory = workingDirectory;
		}

		public string method_5()
		{
			return output;
		}

		public void method_6()
		{
			ProcessStartInfo startInfo = new ProcessStartInfo(program, arguments);
			startInfo.UseShellExecute = false;
			startInfo.RedirectStandardOutput = true;
			startInfo.WorkingDirectory = workingDirectory;
			using (Process process = Process.Start(startInfo))
			{
				output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
			}
		}

		/// <summary>
		/// Returns the hidden string of that name. The strings are hidden data that this build does
		/// not decode, so the answer is always empty.
		/// </summary>
		public static string smethod_0(Enum0 name)
		{
			return "";
		}
	}

	internal enum Enum0
	{
		const_0,
		const_1
	}

	/// <summary>
	/// The operating systems that PlatformHelper tells apart.
	/// </summary>
	internal enum Enum1
	{
		const_0,
		const_1,
		const_2,
		const_3,
		const_4,
		const_5,
		const_6,
		const_7
	}
}
