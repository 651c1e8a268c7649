namespace com.garravan.Client.Gui
{
    /// <summary>
    /// Characterizes the type of license status icon.
    /// </summary>
    public enum LicenseStatusIcon
    {
        /// <summary>
        /// No icon.
        /// </summary>
        None = -1,
        /// <summary>
        /// The "OK" icon.
        /// </summary>
        Ok = 0,
        /// <summary>
        /// The "Error" icon.
        /// </summary>
        Error = 1,
        /// <summary>
        /// The "Information" icon.
        /// </summary>
        Information = 2,
        /// <summary>
        /// The "Unavailable" icon.
        /// </summary>
        Unavailable = 3,
        /// <summary>
        /// The "Warning" icon.
        /// </summary>
        Warning = 4
    }
}
