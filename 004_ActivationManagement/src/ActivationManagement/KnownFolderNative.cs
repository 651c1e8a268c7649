/*
 * Declares the Windows shell call that looks up a known folder's filesystem path by its GUID.
 */
using System;
using System.Runtime.InteropServices; 

namespace ActivationManagement
{
    internal static class KnownFolderNative
    {
		/// <summary>
		/// Returns an HRESULT, where zero means success; Unicode marshals the path as UTF-16.
		/// </summary>
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		internal static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid folderId, uint flags, IntPtr token, out string path);
	}
}
