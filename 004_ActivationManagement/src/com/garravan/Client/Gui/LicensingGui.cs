/*
 * A designer-placed component that holds the settings for the licensing dialogs and opens the
 * matching forms. Which license actions a user may take is kept in one integer bit mask; the Allow
 * properties set and read single bits of it through SetActionAllowed and IsActionAllowed. Service
 * URLs, the detection timeout and the proxy settings are not stored here but forwarded to one
 * WebServiceFactory instance, which also builds the service client objects. ShowDialog creates the
 * splash, license management or proxy credentials form and disposes it afterward. Internal Handle
 * methods let code in the same assembly raise the five public events to the host application's
 * subscribers.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Threading;
using com.garravan.Client;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using com.garravan.Client.WebService.XmlActivationService;
using com.garravan.Client.WebService.XmlLicenseService;

namespace com.garravan.Client.Gui
{
	/// <summary>
	/// Deriving from Component lets the class sit on a designer surface; this attribute picks its
	/// toolbox image from an embedded resource located relative to the resfinder type.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(resfinder), "PLUSManagedGui.PLUSManagedGuiIcon16.png")]
	public class LicensingGui : System.ComponentModel.Component
	{
        private bool splashTopMost;
        private bool triggerCodesRequireLicenseId;
        private bool triggerCodesRequirePassword;
        private Icon managementDialogCustomIcon;
        /// <summary>
        /// Container created by InitializeComponent and released by Dispose(true).
        /// </summary>
        private IContainer components;
        private Image splashImage;
        private int regKey2Seed;
        private int triggerCodeSeed;
        /// <summary>
        /// IsLicenseWritable dereferences this and its ProductOption with no null check, so a
        /// license must be assigned before that method is called.
        /// </summary>
        private com.garravan.Client.Licensing.License applicationLicense;
        /// <summary>
        /// Backing delegates for the five public events. The add and remove accessors replace each
        /// one whole, and the matching Handle method reads it once.
        /// </summary>
        private EventHandler<LicenseManagementActionCompleteEventArgs> licenseManagementActionCompleteHandler;
        private EventHandler<ManualActionLoadRequestedEventArgs> manualActionLoadRequestedHandler;
        private EventHandler<ManualActionSaveRequestedEventArgs> manualActionSaveRequestedHandler;
        private EventHandler<EventArgs> splashDoWorkHandler;
        private EventHandler<EventArgs> splashWorkCompleteEventHandler;
        public event EventHandler<LicenseManagementActionCompleteEventArgs> LicenseManagementActionComplete
        {
            add
            {
                // Lock-free subscribe. Take a snapshot of the current delegate, build a new
                // combined delegate from it, and publish that with CompareExchange only if the
                // field still holds the snapshot. If another thread changed the field in between,
                // the loop retries against the newer value, so concurrent subscriptions are never
                // lost.
                EventHandler<LicenseManagementActionCompleteEventArgs> handler = this.licenseManagementActionCompleteHandler;
                EventHandler<LicenseManagementActionCompleteEventArgs> comparand = null;
                do
                {
                    comparand = handler;
                    EventHandler<LicenseManagementActionCompleteEventArgs> handler3 = (EventHandler<LicenseManagementActionCompleteEventArgs>) Delegate.Combine(comparand, value);
                    // CompareExchange returns the value the field held before the call. When that
                    // equals comparand, the swap took place and the loop ends.
                    handler = Interlocked.CompareExchange<EventHandler<LicenseManagementActionCompleteEventArgs>>(ref this.licenseManagementActionCompleteHandler, handler3, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                // Same retry loop as add. Delegate.Remove returns null once the last handler is
                // gone, and the null-conditional invoke in the Handle method treats null as no
                // subscribers. Removing a handler that was never added leaves the delegate
                // unchanged.
                EventHandler<LicenseManagementActionCompleteEventArgs> handler = this.licenseManagementActionCompleteHandler;
                EventHandler<LicenseManagementActionCompleteEventArgs> comparand = null;
                do
                {
                    comparand = handler;
                    EventHandler<LicenseManagementActionCompleteEventArgs> handler3 = (EventHandler<LicenseManagementActionCompleteEventArgs>) Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler<LicenseManagementActionCompleteEventArgs>>(ref this.licenseManagementActionCompleteHandler, handler3, comparand);
                }
                while (handler != comparand);
            }
        }

		/// <summary>
		/// Same compare-and-swap subscription pattern as LicenseManagementActionComplete, applied
		/// to manualActionLoadRequestedHandler.
		/// </summary>
		public event EventHandler<ManualActionLoadRequestedEventArgs> ManualActionLoadRequested
		{
			add
			{
				EventHandler<ManualActionLoadRequestedEventArgs> handler = this.manualActionLoadRequestedHandler;
				EventHandler<ManualActionLoadRequestedEventArgs> comparand = null;
				do
				{
					comparand = handler;
					EventHandler<ManualActionLoadRequestedEventArgs> handler3 = (EventHandler<ManualActionLoadRequestedEventArgs>) Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler<ManualActionLoadRequestedEventArgs>>(ref this.manualActionLoadRequestedHandler, handler3, comparand);
				}
				while (handler != comparand);
			}
			remove
			{
				EventHandler<ManualActionLoadRequestedEventArgs> handler = this.manualActionLoadRequestedHandler;
				EventHandler<ManualActionLoadRequestedEventArgs> comparand = null;
				do
				{
					comparand = handler;
					EventHandler<ManualActionLoadRequestedEventArgs> handler3 = (EventHandler<ManualActionLoadRequestedEventArgs>) Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler<ManualActionLoadRequestedEventArgs>>(ref this.manualActionLoadRequestedHandler, handler3, comparand);
				}
				while (handler != comparand);
			}
		}

		/// <summary>
		/// Same compare-and-swap subscription pattern, applied to manualActionSaveRequestedHandler.
		/// </summary>
		public event EventHandler<ManualActionSaveRequestedEventArgs> ManualActionSaveRequested
		{
			add
			{
				EventHandler<ManualActionSaveRequestedEventArgs> handler = this.manualActionSaveRequestedHandler;
				EventHandler<ManualActionSaveRequestedEventArgs> comparand = null;
				do
				{
					comparand = handler;
					EventHandler<ManualActionSaveRequestedEventArgs> handler3 = (EventHandler<ManualActionSaveRequestedEventArgs>) Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler<ManualActionSaveRequestedEventArgs>>(ref this.manualActionSaveRequestedHandler, handler3, comparand);
				}
				while (handler != comparand);
			}
			remove
			{
				EventHandler<ManualActionSaveRequestedEventArgs> handler = this.manualActionSaveRequestedHandler;
				EventHandler<ManualActionSaveRequestedEventArgs> comparand = null;
				do
				{
					comparand = handler;
					EventHandler<ManualActionSaveRequestedEventArgs> handler3 = (EventHandler<ManualActionSaveRequestedEventArgs>) Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler<ManualActionSaveRequestedEventArgs>>(ref this.manualActionSaveRequestedHandler, handler3, comparand);
				}
				while (handler != comparand);
			}
		}

		/// <summary>
		/// Same compare-and-swap subscription pattern, applied to splashDoWorkHandler.
		/// </summary>
		public event EventHandler<EventArgs> SplashDoWork
		{
			add
			{
				EventHandler<EventArgs> handler = this.splashDoWorkHandler;
				EventHandler<EventArgs> comparand = null;
				do
				{
					comparand = handler;
					EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>) Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.splashDoWorkHandler, handler3, comparand);
				}
				while (handler != comparand);
			}
			remove
			{
				EventHandler<EventArgs> handler = this.splashDoWorkHandler;
				EventHandler<EventArgs> comparand = null;
				do
				{
					comparand = handler;
					EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>) Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.splashDoWorkHandler, handler3, comparand);
				}
				while (handler != comparand);
			}
		}

		/// <summary>
		/// Same compare-and-swap subscription pattern, applied to splashWorkCompleteEventHandler.
		/// </summary>
		public event EventHandler<EventArgs> SplashWorkCompleteEvent
		{
			add
			{
				EventHandler<EventArgs> handler = this.splashWorkCompleteEventHandler;
				EventHandler<EventArgs> comparand = null;
				do
				{
					comparand = handler;
					EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>) Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.splashWorkCompleteEventHandler, handler3, comparand);
				}
				while (handler != comparand);
			}
			remove
			{
				EventHandler<EventArgs> handler = this.splashWorkCompleteEventHandler;
				EventHandler<EventArgs> comparand = null;
				do
				{
					comparand = handler;
					EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>) Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.splashWorkCompleteEventHandler, handler3, comparand);
				}
				while (handler != comparand);
			}
		}

        /// <summary>
        /// Single factory that holds all endpoint, timeout and proxy settings. The Internet and Uri
        /// properties below read and write through it, and GetServiceGateway hands out this same
        /// instance, so a change made on either side is seen by both.
        /// </summary>
        private ActivationManagement.WebServiceFactory webServiceFactory = new ActivationManagement.WebServiceFactory();
        /// <summary>
        /// Created once and exposed only through a getter, so callers change its entries in place
        /// rather than replacing the collection.
        /// </summary>
        private Collection<LicenseStatusEntry> licenseStatusEntries = new Collection<LicenseStatusEntry>();
        private Color splashBackgroundColor = Color.White;
        /// <summary>
        /// Default permission mask 0x3f, which is 63 with the low six bits set. The DefaultValue
        /// attributes on the Allow properties mark six of them true and AllowManualTriggerCode
        /// false.
        /// </summary>
        private int actionsAllowed = 0x3f;
        /// <summary>
        /// 0xbb8 is 3000, the same number as the DefaultValue on SplashMinimumDuration.
        /// </summary>
        private int splashMinimumDuration = 0xbb8;
        private string defaultRequestFileName = "Request.html";
        private string managementDialogTitle = "License";
		
        /// <summary>
        /// Creates the components container that Dispose later releases.
        /// </summary>
        public LicensingGui()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The four CreateNew methods pass straight through to the shared factory. Any setup of the
        /// returned objects happens there, not in this component.
        /// </summary>
        public XmlActivationService CreateNewXmlActivationServiceObject()
        {
            return this.webServiceFactory.CreateNewXmlActivationServiceObject();
        }

        public com.garravan.Client.WebService.XmlLicenseFileService.XmlLicenseFileService CreateNewXmlLicenseFileServiceObject()
        {
            return this.webServiceFactory.CreateNewXmlLicenseFileServiceObject();
        }

        public XmlLicenseService CreateNewXmlLicenseServiceObject()
        {
            return this.webServiceFactory.CreateNewXmlLicenseServiceObject();
        }

        public com.garravan.Client.WebService.XmlNetworkFloatingService.XmlNetworkFloatingService CreateNewXmlNetworkFloatingServiceObject()
        {
            return this.webServiceFactory.CreateNewXmlNetworkFloatingServiceObject();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on the Dispose() path. When disposing is false,
			// only the base class cleanup runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Returns the factory's CheckConnection result directly; this component keeps no copy of
        /// it.
        /// </summary>
        public bool InternetAutoDetect()
        {
            return this.webServiceFactory.CheckConnection();
        }

        /// <summary>
        /// FileMode.Open needs the file to exist, and a missing file raises an exception that is
        /// not caught here. Only ArgumentException, which Image.FromStream throws for data it
        /// cannot read as an image, is swallowed; splashImage then keeps its earlier value.
        /// </summary>
        public void LoadSplashImageFile(string path)
        {
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open))
                {
                    this.splashImage = Image.FromStream(stream);
                }
            }
            catch (ArgumentException)
            {
            }
        }
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Gives code in this assembly the very factory instance the public properties configure,
		/// not a copy.
		/// </summary>
		internal ActivationManagement.WebServiceFactory GetServiceGateway()
		{
			return webServiceFactory;
		}

        /// <summary>
        /// True only when the whole mask equals 9, not when it merely contains those bits.
        /// </summary>
        internal bool HasExactActionMask()
        {
            return (9 == this.LicenseManagementActionsAllowed);
        }

        internal bool CanLoadManualAction()
        {
            return true;
        }

        /// <summary>
        /// Returns true unconditionally, so the check in HandleManualActionSaveRequested always
        /// passes.
        /// </summary>
        internal bool CanSaveManualAction()
        {
            return true;
        }

        /// <summary>
        /// Sets or clears the given bits and leaves all others alone. Example: with the mask at
        /// 0x3f, clearing a flag worth 0x04 gives 0x3f &amp; ~0x04 = 0x3b, and setting it again ORs
        /// it back to 0x3f. Setting a bit that is already set, or clearing one already clear,
        /// leaves the mask unchanged.
        /// </summary>
        private void SetActionAllowed(LicenseManagementActionTypes actionType, bool allowed)
        {
            if (allowed)
            {
                this.actionsAllowed |= (int) actionType;
            }
            else
            {
                this.actionsAllowed &= ~((int) actionType);
            }
        }

        /// <summary>
        /// Raises SplashDoWork on the caller's thread. The ?. reads the field once, so a concurrent
        /// unsubscribe cannot null it between the check and the call. With no subscribers nothing
        /// happens.
        /// </summary>
        internal void HandleSplashDoWork(object sender, EventArgs e)
        {
            this.splashDoWorkHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Raises SplashWorkCompleteEvent on the caller's thread, in the same way as
        /// HandleSplashDoWork.
        /// </summary>
        internal void HandleSplashWorkComplete(object sender, EventArgs e)
        {
            this.splashWorkCompleteEventHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// True when any bit of actionType is also set in the mask. Example: with mask 0x3b, a flag
        /// worth 0x04 gives 0x3b &amp; 0x04 = 0, so false, while a flag worth 0x02 gives 0x02, so
        /// true. It reads through LicenseManagementActionsAllowed, so a mask assigned there
        /// directly is honoured.
        /// </summary>
        internal bool IsActionAllowed(LicenseManagementActionTypes actionType)
        {
            return (0 != (((int) actionType) & this.LicenseManagementActionsAllowed));
        }

        /// <summary>
        /// Forwards to LicenseManagementActionComplete subscribers, if any, on the caller's thread.
        /// </summary>
        internal void HandleLicenseManagementActionComplete(object sender, LicenseManagementActionCompleteEventArgs e)
        {
            this.licenseManagementActionCompleteHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Forwards to ManualActionLoadRequested subscribers, if any, with no permission check.
        /// </summary>
        internal void HandleManualActionLoadRequested(object sender, ManualActionLoadRequestedEventArgs e)
        {
            this.manualActionLoadRequestedHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Raises the save event only when CanSaveManualAction agrees.
        /// </summary>
        internal void HandleManualActionSaveRequested(object sender, ManualActionSaveRequestedEventArgs e)
        {
            if (this.CanSaveManualAction())
            {
                this.manualActionSaveRequestedHandler?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Subscription and trial options always report not writable. Any other option needs both
        /// the whole mask to equal exactly 0x7f (127, the low seven bits) and the license object to
        /// be a WritableLicense. The default mask 0x3f does not pass that equality test.
        /// </summary>
        internal bool IsLicenseWritable()
        {
            if ((this.ApplicationLicense.ProductOption.OptionType == LicenseProductOption.ProductOptionType.Subscription) || (this.ApplicationLicense.ProductOption.OptionType == LicenseProductOption.ProductOptionType.Trial))
            {
                return false;
            }
            return ((0x7f == this.LicenseManagementActionsAllowed) && (this.ApplicationLicense is WritableLicense));
        }

        /// <summary>
        /// True if at least one of the three online flags is set; the || chain stops at the first
        /// one found.
        /// </summary>
        internal bool IsOnlineActionAllowed()
        {
            return ((this.IsActionAllowed(LicenseManagementActionTypes.OnlineActivation) || this.IsActionAllowed(LicenseManagementActionTypes.OnlineRefresh)) || this.IsActionAllowed(LicenseManagementActionTypes.OnlineDeactivation));
        }

        /// <summary>
        /// True if at least one of the three manual flags is set. ManualTriggerCode is not among
        /// the flags tested.
        /// </summary>
        internal bool IsManualActionAllowed()
        {
            return ((this.IsActionAllowed(LicenseManagementActionTypes.ManualActivation) || this.IsActionAllowed(LicenseManagementActionTypes.ManualRefresh)) || this.IsActionAllowed(LicenseManagementActionTypes.ManualDeactivation));
        }

        internal bool HasAnyActionAllowed()
        {
            LicenseManagementActionTypes[] typesArray = new LicenseManagementActionTypes[] { LicenseManagementActionTypes.OnlineActivation, LicenseManagementActionTypes.OnlineDeactivation, LicenseManagementActionTypes.OnlineRefresh, LicenseManagementActionTypes.ManualActivation, LicenseManagementActionTypes.ManualDeactivation, LicenseManagementActionTypes.ManualRefresh, LicenseManagementActionTypes.ManualTriggerCode };
            foreach (LicenseManagementActionTypes types in typesArray)
            {
                if (this.LicenseManagementActionsAllowed == ((int) types))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With no owner, the dialog is centred on the screen.
        /// </summary>
        public void ShowDialog(LicensingGuiDialog dialog)
        {
            this.ShowDialog(dialog, null, FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// With an owner, the dialog is centred on that owner.
        /// </summary>
        public void ShowDialog(LicensingGuiDialog dialog, IWin32Window owner)
        {
            this.ShowDialog(dialog, owner, FormStartPosition.CenterParent);
        }

        public DialogResult ShowDialog(LicensingGuiDialog dialog, IWin32Window owner, FormStartPosition position)
        {
            Form form = null;
            DialogResult ok = DialogResult.None;
            // The splash case is handled before the try block. The form is shown modelessly,
            // RunSplash runs on this thread, and the using block disposes the form when RunSplash
            // returns. The result is always OK.
            if (LicensingGuiDialog.SplashScreen == dialog)
            {
                using (ActivationManagement.SplashScreenForm form1 = new ActivationManagement.SplashScreenForm(this))
                {
                    form1.Show();
                    form1.RunSplash();
                }
                return DialogResult.OK;
            }
            try
            {
                switch (dialog)
                {
                    case LicensingGuiDialog.LicenseManagement:
                        // Only the management form receives this component, so it can read the
                        // settings stored here. The proxy credentials form is built without it.
                        form = new ActivationManagement.LicenseManagementForm(this);
                        break;

                    case LicensingGuiDialog.ProxyCredentials:
                        form = new ActivationManagement.ProxyCredentialsForm();
                        break;
                }
                form.StartPosition = position;
                // The owner overload is used only when the owner's window handle is non-zero.
                // Returning from inside the try block still runs the finally block, so the form is
                // disposed on that path too.
                if ((owner != null) && (IntPtr.Zero != owner.Handle))
                {
                    return form.ShowDialog(owner);
                }
                ok = form.ShowDialog();
            }
            finally
            {
                if (form != null)
                {
                    form.Dispose();
                    form = null;
                }
            }
            return ok;
        }

		/// <summary>
		/// Each Allow property is a view of one bit in actionsAllowed and stores nothing of its
		/// own. Assigning LicenseManagementActionsAllowed therefore changes all seven at once.
		/// </summary>
		[Description("Whether or not a user may activate manually using the license management dialog."), DefaultValue(true), Category("License Management")]
		public bool AllowManualActivation
		{
			get { return this.IsActionAllowed(LicenseManagementActionTypes.ManualActivation); }
			set { this.SetActionAllowed(LicenseManagementActionTypes.ManualActivation, value); }
		}

		[Category("License Management"), Description("Whether or not a user may deactivate manually using the license management dialog."), DefaultValue(true)]
		public bool AllowManualDeactivation
		{
			get { return this.IsActionAllowed(LicenseManagementActionTypes.ManualDeactivation); }
			set { this.SetActionAllowed(LicenseManagementActionTypes.ManualDeactivation, value); }
		}

		[DefaultValue(true), Category("License Management"), Description("Whether or not a user may refresh manually using the license management dialog.")]
		public bool AllowManualRefresh
		{
			get { return this.IsActionAllowed(LicenseManagementActionTypes.ManualRefresh); }
			set { this.SetActionAllowed(LicenseManagementActionTypes.ManualRefresh, value); }
		}

		[Description("Whether or not a user may manually alter the license using Protection PLUS 4 compatible trigger codes.  Trigger Codes are a challenge-response mechanism that is convenient and effective for activating customer computers over the telephone; however, this mechanism is not as secure as using online and manual activation requests.  This option only works with WritableLicense implementations, and is implied when supporting Downloadable License Files with Trigger Code Validation."), DefaultValue(false), Category("License Management")]
		public bool AllowManualTriggerCode
		{
			get { return this.IsActionAllowed(LicenseManagementActionTypes.ManualTriggerCode); }
			set { this.SetActionAllowed(LicenseManagementActionTypes.ManualTriggerCode, value); }
		}

		[Description("Whether or not a user may activate online using the license management dialog."), DefaultValue(true), Category("License Management")]
		public bool AllowOnlineActivation
		{
			get { return this.IsActionAllowed(LicenseManagementActionTypes.OnlineActivation); }
			set { this.SetActionAllowed(LicenseManagementActionTypes.OnlineActivation, value); }
		}

		[Category("License Management"), Description("Whether or not a user may deactivate online using the license management dialog."), DefaultValue(true)]
		public bool AllowOnlineDeactivation
		{
			get { return this.IsActionAllowed(LicenseManagementActionTypes.OnlineDeactivation); }
			set { this.SetActionAllowed(LicenseManagementActionTypes.OnlineDeactivation, value); }
		}

		[Description("Whether or not a user may refresh online using the license management dialog."), DefaultValue(true), Category("License Management")]
		public bool AllowOnlineRefresh
		{
			get { return this.IsActionAllowed(LicenseManagementActionTypes.OnlineRefresh); }
			set { this.SetActionAllowed(LicenseManagementActionTypes.OnlineRefresh, value); }
		}

		[Browsable(false)]
		public com.garravan.Client.Licensing.License ApplicationLicense
		{
			get { return this.applicationLicense; }
			set { this.applicationLicense = value; }
		}

		/// <summary>
		/// Read-only pass-through to the factory's object; this component keeps no copy of it.
		/// </summary>
		[Browsable(false)]
		public InternetConnectionInformation ConnectionInformation
		{
			get { return this.webServiceFactory.ConnectionInformation; }
		}

        [DefaultValue("Request.html"), Description("The default file name used for manual action request files."), Category("License Management")]
        public string DefaultRequestFileName
        {
            get { return this.defaultRequestFileName; }
            set { this.defaultRequestFileName = value; }
        }

        /// <summary>
        /// Stored in the factory through GetTimeout and SetTimeout. The DefaultValue 0x2710 is
        /// 10000 milliseconds.
        /// </summary>
        [Category("Internet && SOLO Server"), DefaultValue(0x2710), Description("The maximum amount of time (in milliseconds) an automatic detection tests to run.")]
        public int InternetAutoDetectionTimeout
        {
            get { return this.webServiceFactory.GetTimeout(); }
            set { this.webServiceFactory.SetTimeout(value); }
        }

        /// <summary>
        /// Reads and writes the factory's activation URI through GetActivationUri and
        /// SetActivationUri.
        /// </summary>
        [DefaultValue(typeof(Uri), "https://licensing.example/solo/webservices/XmlActivationService.asmx"), Category("Internet && SOLO Server"), Description("The URL to use for automatic detection tests.")]
        public Uri InternetAutoDetectionUri
        {
            get { return this.webServiceFactory.GetActivationUri(); }
            set { this.webServiceFactory.SetActivationUri(value); }
        }

        /// <summary>
        /// Backed by the factory's proxy-enabled flag through GetProxyEnabled and SetProxyEnabled,
        /// so the two are one value.
        /// </summary>
        [Description("Whether or not automatic Internet and proxy detection tests should occur."), Category("Internet && SOLO Server"), DefaultValue(true)]
        public bool InternetEnableAutoDetection
        {
            get { return this.webServiceFactory.GetProxyEnabled(); }
            set { this.webServiceFactory.SetProxyEnabled(value); }
        }

        /// <summary>
        /// Raw bit mask behind every Allow property and every Is...Allowed check. Any int is
        /// accepted without validation, and assigning it replaces all permissions at once.
        /// </summary>
        [Browsable(false)]
        public int LicenseManagementActionsAllowed
        {
            get { return this.actionsAllowed; }
            set { this.actionsAllowed = value; }
        }

        [Browsable(false)]
        public Collection<LicenseStatusEntry> LicenseStatusEntries
        {
            get { return this.licenseStatusEntries; }
        }

        [DefaultValue((string) null), Category("License Management"), Description("A custom icon (which overrides the default if set) for the license management dialog.")]
        public Icon ManagementDialogCustomIcon
        {
            get { return this.managementDialogCustomIcon; }
            set { this.managementDialogCustomIcon = value; }
        }

        [DefaultValue("License"), Category("License Management"), Description("The title of the license management dialog.")]
        public string ManagementDialogTitle
        {
            get { return this.managementDialogTitle; }
            set { this.managementDialogTitle = value; }
        }

        /// <summary>
        /// Stored on the factory; this component keeps no copy.
        /// </summary>
        [Category("Internet && SOLO Server"), Description("The URL used to access SOLO Server's manual request processing page."), DefaultValue(typeof(Uri), "https://licensing.example/solo/customers/ManualRequest.aspx")]
        public Uri ManualRequestUri
        {
            get { return this.webServiceFactory.ManualRequestUri; }
            set { this.webServiceFactory.ManualRequestUri = value; }
        }

        /// <summary>
        /// Get-only here; the credentials themselves are held on the factory.
        /// </summary>
        [Browsable(false)]
        public NetworkCredential ProxyAuthenticationCredentials
        {
            get { return this.webServiceFactory.ProxyAuthenticationCredentials; }
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        [Description("The seed value used to decode \"Activation Code 2\" values when activating manually.  The decoded value will contain 14 bits of additional numeric data."), Browsable(false), Category("Manual Activation Codes"), DefaultValue(0)]
        public int RegKey2Seed
        {
            get { return this.regKey2Seed; }
            set { this.regKey2Seed = value; }
        }

        [Category("Splash Screen"), Description("The background color of the splash screen.  This is the color shown if no splash image is used."), DefaultValue(typeof(Color), "White")]
        public Color SplashBackgroundColor
        {
            get { return this.splashBackgroundColor; }
            set { this.splashBackgroundColor = value; }
        }

        [Category("Splash Screen"), Description("The image to show on the splash screen."), DefaultValue((string) null)]
        public Image SplashImage
        {
            get { return this.splashImage; }
            set { this.splashImage = value; }
        }

        /// <summary>
        /// This class only stores the number; nothing here enforces how long the splash screen
        /// stays visible.
        /// </summary>
        [Category("Splash Screen"), Description("The minimum amount of time to display the splash screen.  If more time is needed to complete initialization work, then the splash screen will remain visible until that work has been completed."), DefaultValue(0xbb8)]
        public int SplashMinimumDuration
        {
            get { return this.splashMinimumDuration; }
            set { this.splashMinimumDuration = value; }
        }

        [DefaultValue(false), Description("When true, the splash screen is shown on top of all other windows.  Otherwise, other windows may be displayed over the splash screen."), Category("Splash Screen")]
        public bool SplashTopMost
        {
            get { return this.splashTopMost; }
            set { this.splashTopMost = value; }
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        [DefaultValue(0), Category("Manual Activation Codes"), Description("The seed value used for validating \"Activation Code 1\" values when activating manually."), Browsable(false)]
        public int TriggerCodeSeed
        {
            get { return this.triggerCodeSeed; }
            set { this.triggerCodeSeed = value; }
        }

        [Category("Manual Activation Codes"), Description("Whether or not users will be required to enter a License ID when activating via the manual exchange of trigger/activation codes."), DefaultValue(false)]
        public bool TriggerCodesRequireLicenseID
        {
            get { return this.triggerCodesRequireLicenseId; }
            set { this.triggerCodesRequireLicenseId = value; }
        }

        [Category("Manual Activation Codes"), Description("Whether or not users will be required to enter a password when activating via the manual exchange of trigger/activation codes.  Requiring a password will also require a License ID."), DefaultValue(false)]
        public bool TriggerCodesRequirePassword
        {
            get { return this.triggerCodesRequirePassword; }
            set
            {
                // Turning the password requirement on also forces the License ID requirement on.
                // Turning it off leaves the License ID setting as it was. Example: both false, set
                // this true, and both become true; then set this false, and the License ID
                // requirement stays true.
                if (value)
                {
                    this.triggerCodesRequireLicenseId = true;
                }
                this.triggerCodesRequirePassword = value;
            }
        }

        /// <summary>
        /// The four service URIs live on the factory, the same object the CreateNew methods call.
        /// </summary>
        [Category("Internet && SOLO Server"), Description("The URL used to access SOLO Server's XmlActivationService web service."), DefaultValue(typeof(Uri), "https://licensing.example/solo/webservices/XmlActivationService.asmx")]
        public Uri XmlActivationServiceUri
        {
            get { return this.webServiceFactory.XmlActivationServiceUri; }
            set { this.webServiceFactory.XmlActivationServiceUri = value; }
        }

        [DefaultValue(typeof(Uri), "https://licensing.example/solo/webservices/XmlLicenseFileService.asmx"), Category("Internet && SOLO Server"), Description("The URL used to access SOLO Server's XmlLicenseFileServiceUrl web service.")]
        public Uri XmlLicenseFileServiceUri
        {
            get { return this.webServiceFactory.XmlLicenseFileServiceUri; }
            set { this.webServiceFactory.XmlLicenseFileServiceUri = value; }
        }

        [DefaultValue(typeof(Uri), "https://licensing.example/solo/webservices/XmlLicenseService.asmx"), Category("Internet && SOLO Server"), Description("The URL used to access SOLO Server's XmlLicenseServiceUrl web service.")]
        public Uri XmlLicenseServiceUri
        {
            get { return this.webServiceFactory.XmlLicenseServiceUri; }
            set { this.webServiceFactory.XmlLicenseServiceUri = value; }
        }

        [DefaultValue(typeof(Uri), "https://licensing.example/solo/webservices/XmlNetworkFloatingService.asmx"), Category("Internet && SOLO Server"), Description("The URL used to access SOLO Server's XmlNetworkFloatingServiceUrl web service.")]
        public Uri XmlNetworkFloatingServiceUri
        {
            get { return this.webServiceFactory.XmlNetworkFloatingServiceUri; }
            set { this.webServiceFactory.XmlNetworkFloatingServiceUri = value; }
        }
    }
}
