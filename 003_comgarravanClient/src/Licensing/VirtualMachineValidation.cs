using com.garravan.Client.Utils.SystemComponent;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Provides an extra level of validation
    /// for the <see cref="SystemHardwareValidation"/> class.  In most cases
    /// the <see cref="SystemHardwareValidation"/> class is sufficient.
    /// </summary>
    public class VirtualMachineValidation : SystemValidation
    {
        #region Types

        /// <summary>
        /// Enumeration that specifies the different types of virtual machine environments
        /// </summary>
        public enum VirtualMachineType
        {
            /// <summary>
            /// Virtual machine environment is running within Microsoft's Hyper-V environment
            /// </summary>
            MicrosoftHyperV,

            /// <summary>
            /// Virtual machine environment is running within Microsoft's Virtual PC environment
            /// </summary>
            VirtualPC,

            /// <summary>
            /// Virtual machine environment is running within Oracle's VirtualBox environment
            /// </summary>
            VirtualBox,

            /// <summary>
            /// Virtual machine environment is running within VMWare's VMPlayer or VMWare Workstation environment
            /// </summary>
            VMWare,

            /// <summary>
            /// Virtual machine environment is running within Parallel's Parallels environment
            /// </summary>
            Parallels,

            /// <summary>
            /// Virtual machine environment is running within Citrix XenServer environment
            /// </summary>
            XenServer,

            /// <summary>
            /// Not a virutal machine environment
            /// </summary>
            None
        }

        #endregion

        #region Private member variables

        /// <summary>
        /// Specifies the system component information object, which is used to determine if the current
        /// machine is a virtual machine environment
        /// </summary>
        private SystemComponentInformation systemComponentInformation = null;

        /// <summary>
        /// Specifies the type of virtual machine detected
        /// </summary>
        private VirtualMachineType virtualMachineType = VirtualMachineType.None;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sysInfo">The system component information that holds the system's hardware information</param>
        public VirtualMachineValidation(SystemComponentInformation sysInfo)
        {
            // sysInfo is not checked here; a null value makes Validate throw on its first member
            // access.
            this.systemComponentInformation = sysInfo;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Validates the system's virtual hardware based on the logic used in this validator.
        /// </summary>
        /// <returns>A <see cref="System.Boolean">Boolean</see> value indicating 
        /// success or failure of the validation</returns>
        /// <remarks>This method will return False if the system is detected to be a virtual machine environment.</remarks>
        public override bool Validate()
        {
            // The checks run in a fixed order and stop at the first match, so Type reports the
            // first source that matched.
            licenseError = new LicenseError(LicenseErrorEnum.LIC_SUCCESS);
            string lower;

            lower = systemComponentInformation.ComputerSystemInformation.Model;
            // Inside each group the if/else order matters. "virtualbox" is tested before the
            // broader "virtual machine", so a VirtualBox model is not classified as VirtualPC.
            if (lower.Contains("virtualbox"))
                virtualMachineType = VirtualMachineType.VirtualBox;
            else if (lower.Contains("virtual machine"))
                virtualMachineType = VirtualMachineType.VirtualPC;
            else if (lower.Contains("vmware virtual platform"))
                virtualMachineType = VirtualMachineType.VMWare;
            else if (lower.Contains("parallels virtual platform"))
                virtualMachineType = VirtualMachineType.Parallels;
            if (virtualMachineType != VirtualMachineType.None)
            {
                licenseError = new LicenseError(LicenseErrorEnum.VALIDATE_VIRTUAL_MACHINE_DETECTED);
                return false;
            }
            // Each name list stops at the first matching name.
            foreach (string name in systemComponentInformation.CDROMInformation.Names)
            {
                lower = name;
                // "vbox cd-rom" is tested before the general "vmware" and "msft virtual" patterns;
                // each name can produce at most one type.
                if (lower.Contains("vbox cd-rom"))
                    virtualMachineType = VirtualMachineType.VirtualBox;
                else if (lower.Contains("vmware"))
                    virtualMachineType = VirtualMachineType.VMWare;
                else if (lower.Contains("msft virtual"))
                    virtualMachineType = VirtualMachineType.MicrosoftHyperV;
                else if (lower.Contains("ms c/dvd-rom"))
                    virtualMachineType = VirtualMachineType.VirtualPC;
                if (virtualMachineType != VirtualMachineType.None)
                    break;
            }
            if (virtualMachineType != VirtualMachineType.None)
            {
                licenseError = new LicenseError(LicenseErrorEnum.VALIDATE_VIRTUAL_MACHINE_DETECTED);
                return false;
            }
            foreach (string name in systemComponentInformation.VideoCardInformation.Names)
            {
                lower = name;
                if (lower.Contains("microsoft virtual machine bus"))
                    virtualMachineType = VirtualMachineType.MicrosoftHyperV;
                else if (lower.Contains("virtual pc"))
                    virtualMachineType = VirtualMachineType.VirtualPC;
                else if (lower.Contains("vmware"))
                    virtualMachineType = VirtualMachineType.VMWare;
                else if (lower.Contains("parallels video adapter"))
                    virtualMachineType = VirtualMachineType.Parallels;
                if (virtualMachineType != VirtualMachineType.None)
                    break;
            }
            if (virtualMachineType != VirtualMachineType.None)
            {
                licenseError = new LicenseError(LicenseErrorEnum.VALIDATE_VIRTUAL_MACHINE_DETECTED);
                return false;
            }
            foreach (string name in systemComponentInformation.NetworkInterfaceInformation.Names)
            {
                lower = name;
                if (lower.Contains("microsoft virtual machine bus"))
                    virtualMachineType = VirtualMachineType.MicrosoftHyperV;
                else if (lower.Contains("vmware"))
                    virtualMachineType = VirtualMachineType.VMWare;
                if (virtualMachineType != VirtualMachineType.None)
                    break;
            }
            if (virtualMachineType != VirtualMachineType.None)
            {
                licenseError = new LicenseError(LicenseErrorEnum.VALIDATE_VIRTUAL_MACHINE_DETECTED);
                return false;
            }
            foreach (string name in systemComponentInformation.HardDriveInformation.Models)
            {
                lower = name;
                if (lower.Contains("vmware virtual"))
                    virtualMachineType = VirtualMachineType.VMWare;
                else if (lower.Contains("virtual hd"))
                    virtualMachineType = VirtualMachineType.VirtualPC;
                if (virtualMachineType != VirtualMachineType.None)
                    break;
            }
            if (virtualMachineType != VirtualMachineType.None)
            {
                licenseError = new LicenseError(LicenseErrorEnum.VALIDATE_VIRTUAL_MACHINE_DETECTED);
                return false;
            }
            // Unlike the other checks, this result is not copied into a local variable; the
            // manufacturer string is matched directly.
            if (systemComponentInformation.MotherboardInformation.Manufacturer.Contains("parallels software international inc."))
                virtualMachineType = VirtualMachineType.Parallels;
            if (virtualMachineType != VirtualMachineType.None)
            {
                licenseError = new LicenseError(LicenseErrorEnum.VALIDATE_VIRTUAL_MACHINE_DETECTED);
                return false;
            }
            if (systemComponentInformation.BIOSInformation.SMBIOSBIOSVersion.Contains("virtualbox"))
                virtualMachineType = VirtualMachineType.VirtualBox;
            if (virtualMachineType != VirtualMachineType.None)
            {
                licenseError = new LicenseError(LicenseErrorEnum.VALIDATE_VIRTUAL_MACHINE_DETECTED);
                return false;
            }
            // The patterns contain exact runs of spaces, so the padding in BIOSVersion must match
            // them character for character.
            lower = systemComponentInformation.BIOSInformation.BIOSVersion;
            if (lower.Contains("vbox   - 1"))
                virtualMachineType = VirtualMachineType.VirtualBox;
            else if (lower.Contains("prls   - 1"))
                virtualMachineType = VirtualMachineType.Parallels;
            else if (lower.Contains("xen - 0"))
                virtualMachineType = VirtualMachineType.XenServer;
            if (virtualMachineType != VirtualMachineType.None)
            {
                licenseError = new LicenseError(LicenseErrorEnum.VALIDATE_VIRTUAL_MACHINE_DETECTED);
                return false;
            }
            // This is an exact comparison after trimming, not a substring test, so only a
            // manufacturer of exactly "xen" matches.
            if (systemComponentInformation.ComputerSystemInformation.Manufacturer.Trim() == "xen")
                virtualMachineType = VirtualMachineType.XenServer;
            if (virtualMachineType != VirtualMachineType.None)
            {
                licenseError = new LicenseError(LicenseErrorEnum.VALIDATE_VIRTUAL_MACHINE_DETECTED);
                return false;
            }
            else
                return true;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets a value determining whether the current system is a virtual machine environment
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                // The field stays None until Validate runs, so IsVirtual and Type report
                // non-virtual before the first validation.
                if (virtualMachineType == VirtualMachineType.None)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Gets the type of virtual machine environment the current system is running within,
        /// or <see cref="VirtualMachineType.None"/> if the system is not running within a 
        /// virtual machine environment
        /// </summary>
        public VirtualMachineType Type
        {
            get
            {
                return virtualMachineType;
            }
        }
        #endregion
    }
}
