/*
 * Builds one shared ResourceManager over this assembly's App.Resources.CopyIconProvider resources
 * on first use, and reads the copy icon bitmap from it.
 */
namespace App.Resources
{
	using System.Drawing;
	using System.Globalization;
	using System.Reflection;
	using System.Resources;
	using System.Runtime.CompilerServices;
	[CompilerGenerated]
	internal class CopyIconProvider
	{
		// Methods
		internal CopyIconProvider()
		{
		}

		internal static ResourceManager GetResourceManager()
		{
			// The manager is created on the first call and the same instance is returned to every
			// later call.
			if (object.ReferenceEquals(CopyIconProvider.resourceManager, null))
			{
				ResourceManager manager = new ResourceManager("App.Resources.CopyIconProvider", typeof(CopyIconProvider).Assembly);
				CopyIconProvider.resourceManager = manager;
			}
			return CopyIconProvider.resourceManager;
		}

		internal static Bitmap GetCopyIcon()
		{
			// resourceCulture is never assigned here, so it stays null and the lookup falls back
			// to the current UI culture.
			return (Bitmap) CopyIconProvider.GetResourceManager().GetObject("copy_16x16", CopyIconProvider.resourceCulture);
		}

		// Fields
		private static CultureInfo resourceCulture;
		private static ResourceManager resourceManager;
	}
}
