namespace com.garravan.Client.Gui
{
	/// <summary>
	/// Specifies a type of licensing GUI dialog.
	/// </summary>
	public enum LicensingGuiDialog
	{
		/// <summary>
		/// Indicates that the license management window is the active dialog.
		/// </summary>
		LicenseManagement,
		/// <summary>
		/// Indicates that the proxy credentials dialog is the active dialog.
		/// </summary>
		ProxyCredentials,
		/// <summary>
		/// Indicates that the splash screen is the active dialog.
		/// </summary>
		SplashScreen
	}
}
