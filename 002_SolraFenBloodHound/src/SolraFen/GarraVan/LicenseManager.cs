/*
 * Builds one product's licence from a LicenseConfiguration, loading its file if present, and hands
 * it to a LicensingGui set up from the same settings. The constructor fills the status list once.
 * After a successful licence action, the handler writes the new licence to its file and aliases,
 * rebuilds the status list and raises NotifyLicenseUpdate with the same licence object.
 */
namespace SolraFen.GarraVan
{
    using com.garravan.Client.Gui;
    using com.garravan.Client.Licensing;
    using com.garravan.Client.WebService.XmlActivationService;
    using com.garravan.Client.WebService.XmlLicenseFileService;
    using com.garravan.Client.WebService.XmlLicenseService;
    using com.garravan.Client.WebService.XmlNetworkFloatingService;
    using System;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Keeps a product's licence: loads it from the licence file of its configuration, sets the
    /// licensing dialogs up from the configuration, and stores and announces the licence that a
    /// licence action in those dialogs brings.
    /// </summary>
    public class LicenseManager
    {
        private readonly LicenseConfiguration _configuration;
        private readonly SolraFenLicense _license;
        private readonly LicensingGui _licensingGui;

        internal LicenseManager(LicenseConfiguration configuration)
        {
            // Set first because LicenseFilePath reads _configuration, so the file check below
            // depends on it.
            _configuration = configuration;
            _license = new SolraFenLicense(configuration);
            // Without a file, the licence stays as constructed and ShowStatus reports its state.
            if (File.Exists(LicenseFilePath))
                _license.LoadFile(LicenseFilePath);

            // The service addresses are the licensing library's settings, which its proxies read.
            _licensingGui = new LicensingGui
            {
                ApplicationLicense = _license,
                AllowManualActivation = configuration.AllowManualActivation,
                AllowManualDeactivation = configuration.AllowManualDeactivation,
                AllowManualRefresh = configuration.AllowManualRefresh,
                AllowManualTriggerCode = configuration.AllowManualTriggerCode,
                ManagementDialogTitle = configuration.ManagementDialogTitle,
                ManagementDialogCustomIcon = configuration.ManagementDialogCustomIcon,
                TriggerCodeSeed = configuration.TriggerCodeSeed,
                RegKey2Seed = configuration.RegKey2Seed,
                SplashImage = configuration.DialogBannerGraphic,
                XmlActivationServiceUri = new Uri(new XmlActivationService().Url),
                XmlLicenseFileServiceUri = new Uri(new XmlLicenseFileService().Url),
                XmlLicenseServiceUri = new Uri(new XmlLicenseService().Url),
                XmlNetworkFloatingServiceUri = new Uri(new XmlNetworkFloatingService().Url),
            };
            _licensingGui.LicenseManagementActionComplete += OnLicenseManagementActionComplete;
            // Fills the status entries from the loaded licence before any dialog can be shown.
            ShowStatus();
        }

        /// <summary>
        /// Raised with the licence when a licence action has changed it.
        /// </summary>
        public event Action<SolraFenLicense> NotifyLicenseUpdate;

        public LicenseConfiguration Configuration
        {
            get { return _configuration; }
        }

        public SolraFenLicense License
        {
            get { return _license; }
        }

        private string LicenseFilePath
        {
            // For example, directory Dir and file name app.lic give Dir\app.lic on Windows.
            get { return Path.Combine(_configuration.ApplicationDirectory, _configuration.LicenseFileName); }
        }

        /// <summary>
        /// Shows the licence-management dialog.
        /// </summary>
        public void ShowLicenseManagementDialog(IWin32Window owner)
        {
            _licensingGui.ShowDialog(LicensingGuiDialog.LicenseManagement, owner);
        }

        private void ShowStatus()
        {
            // Cleared first so that each call, from the constructor and after every action, leaves
            // exactly one entry.
            _licensingGui.LicenseStatusEntries.Clear();
            // Three cases: no error and a positive licence ID gives Ok, no error with an ID of
            // zero or less gives Warning, and any error gives Error with the library's error text.
            if (_license.LastError.ErrorNumber == LicenseError.ERROR_NONE && _license.LicenseID > 0)
                _licensingGui.LicenseStatusEntries.Add(new LicenseStatusEntry(LicenseStatusIcon.Ok, "License", "Licensed (License ID " + _license.LicenseID + ")"));
            else if (_license.LastError.ErrorNumber == LicenseError.ERROR_NONE)
                _licensingGui.LicenseStatusEntries.Add(new LicenseStatusEntry(LicenseStatusIcon.Warning, "License", "No valid license"));
            else
                _licensingGui.LicenseStatusEntries.Add(new LicenseStatusEntry(LicenseStatusIcon.Error, "License", "No valid license: " + _license.LastError.ErrorString));
        }

        /// <summary>
        /// A licence that an action brought is written to the licence file and its aliases, then
        /// announced.
        /// </summary>
        private void OnLicenseManagementActionComplete(object sender, LicenseManagementActionCompleteEventArgs e)
        {
            // Failed actions and actions that bring no licence content leave the file and the
            // listeners untouched.
            if (!e.ProcessedSuccessfully || string.IsNullOrEmpty(e.NewLicenseContent))
                return;
            // Does nothing when the directory already exists.
            Directory.CreateDirectory(_configuration.ApplicationDirectory);
            // Because of the &&, aliases are written only when the file write succeeded; the two
            // alias counts go unused, and the combined result is reported back to the GUI.
            e.PostProcessingSuccessful = _license.WriteLicenseFile(LicenseFilePath) && _license.WriteAliases(out int toWrite, out int written);
            ShowStatus();
            // Raised whether or not the writes succeeded; with no subscribers nothing happens.
            NotifyLicenseUpdate?.Invoke(_license);
        }
    }
}
