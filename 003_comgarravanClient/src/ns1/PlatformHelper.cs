/*
 * Detects the current operating system and whether the code runs on Mono, caching both results in
 * static nullable fields. GetOperatingSystem maps Environment.OSVersion.Platform, and on Unix it
 * tells the flavors apart using the output of a Class3 call set up with "uname". EnsureSupported
 * throws PlatformNotSupportedException when the current system is not in the given list.
 */
using System;
using System.Reflection;

namespace ns1
{
	internal static class PlatformHelper
	{
		private static Enum1? operatingSystem = null;

		private static bool? isMono = null;

		private static string runtimeDisplayName = "";

		private static Version runtimeVersion = null;

		internal static Enum1 GetOperatingSystem()
		{
			// This is called on every invocation, so it also fills isMono and the runtime fields.
			DetectRuntime();
			if (operatingSystem == null)
			{
				switch (Environment.OSVersion.Platform)
				{
					case PlatformID.Unix:
						// The result is cached, so the external call happens only on the first
						// Unix lookup.
						operatingSystem = new Enum1?(GetUnixFlavor());
						break;
					case PlatformID.MacOSX:
						// This is the same value that GetUnixFlavor returns for the output
						// "Darwin".
						operatingSystem = new Enum1?(Enum1.const_2);
						break;
					default:
						operatingSystem = new Enum1?(Enum1.const_7);
						break;
				}
			}
			return operatingSystem.Value;
		}

		internal static bool IsMono()
		{
			// GetOperatingSystem also calls DetectRuntime, so the cache is filled by either entry
			// point.
			if (isMono == null)
			{
				DetectRuntime();
			}
			return isMono.Value;
		}

		internal static void EnsureSupported(Enum1[] supportedSystems)
		{
			bool flag = false;
			// An empty array always leads to the throw.
			foreach (Enum1 system in supportedSystems)
			{
				if (GetOperatingSystem() == system)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				throw new PlatformNotSupportedException();
			}
		}

		private static Enum1 GetUnixFlavor()
		{
			Class3 command = new Class3();
			command.method_1("uname");
			command.method_3(Class3.smethod_0(Enum0.const_1));
			command.method_6();
			// The output is trimmed before matching. Any other output, including an empty one,
			// maps to const_5.
			string value = command.method_5().Trim();
			switch (value)
			{
				case "Darwin":
					return Enum1.const_2;
				case "FreeBSD":
					return Enum1.const_0;
				case "Linux":
					return Enum1.const_1;
				case "NetBSD":
					return Enum1.const_3;
				case "OpenBSD":
					return Enum1.const_4;
				case "SunOS":
					return Enum1.const_6;
			}
			return Enum1.const_5;
		}

		private static void DetectRuntime()
		{
			runtimeDisplayName = "Unknown";
			// Mono.Runtime is present only on Mono, so whether the type resolves sets isMono.
			Type type = Type.GetType("Mono.Runtime");
			isMono = new bool?(type != null);
			if (type != null)
			{
				MethodInfo method = type.GetMethod("GetDisplayName", BindingFlags.NonPublic | BindingFlags.Static);
				if (method != null)
				{
					runtimeDisplayName = (method.Invoke(null, null) as string);
					try
					{
						string text = runtimeDisplayName;
						if (text.Contains(" "))
						{
							// Takes the text before the first space, for example "6.12.0
							// (tarball)" becomes "6.12.0", so that Version can parse it. A failed
							// parse leaves runtimeVersion null.
							text = text.Substring(0, text.IndexOf(" "));
						}
						runtimeVersion = new Version(text);
					}
					catch (Exception)
					{
					}
				}
			}
		}
	}
}
