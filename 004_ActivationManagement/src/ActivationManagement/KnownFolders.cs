/*
 * Maps a known-folder GUID to its path through the native shell lookup; AppFolderId supplies one
 * GUID that can be passed in.
 */
namespace ActivationManagement
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[CompilerGenerated]
	internal static class KnownFolders
	{
		// Methods
		internal static Guid AppFolderId()
		{
			return new Guid("374DE290-123F-4565-9164-39C4925E467B");
		}

		internal static string GetKnownFolderPath(Guid folderId)
		{
			OperatingSystem osVersion = Environment.OSVersion;
			string str = "";
			// The native call runs only on NT version 6 or later, and any nonzero result resets
			// the path to empty.
			if (((PlatformID.Win32NT == osVersion.Platform) && (osVersion.Version.Major >= 6)) && (KnownFolderNative.SHGetKnownFolderPath(folderId, 0u, IntPtr.Zero, out str) != 0))
			{
				str = "";
			}
			return str;
		}
	}
}
