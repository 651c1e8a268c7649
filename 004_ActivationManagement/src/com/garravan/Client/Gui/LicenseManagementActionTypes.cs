using System;

namespace com.garravan.Client.Gui
{
	/// <summary>
	/// Describes license management actions.
	/// </summary>
	[Flags]
	public enum LicenseManagementActionTypes
	{
		/// <summary>
		/// No management actions.
		/// </summary>
		None = 0,
		/// <summary>
		/// Online activation.
		/// </summary>
		OnlineActivation = 1,
		/// <summary>
		/// Online refresh.
		/// </summary>
		OnlineRefresh = 2,
		/// <summary>
		/// Online deactivation.
		/// </summary>
		OnlineDeactivation = 4,
		/// <summary>
		/// All online actions.
		/// </summary>
		AllOnlineActions = 7,
		/// <summary>
		/// Manual activation.
		/// </summary>
		ManualActivation = 8,
		/// <summary>
		/// Manual refresh.
		/// </summary>
		ManualRefresh = 16,
		/// <summary>
		/// Manual deactivation.
		/// </summary>
		ManualDeactivation = 32,
		/// <summary>
		/// Manual trigger code creation.
		/// </summary>
		ManualTriggerCode = 64,
		/// <summary>
		/// All manual actions.
		/// </summary>
		AllManualActions = 56,
		/// <summary>
		/// All management actions.
		/// </summary>
		All = 127
	}
}
