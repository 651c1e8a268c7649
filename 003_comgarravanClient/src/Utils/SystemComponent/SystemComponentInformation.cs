/*
 * Bundles one instance of every hardware reader. All eleven are created as field initializers, so
 * constructing this class runs every WMI query at that moment. Each property returns the snapshot
 * taken then, and only a new instance queries again.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class SystemComponentInformation
	{
		/// <summary>
		/// The initializers run in the order they are declared, each one issuing its queries one
		/// after another.
		/// </summary>
		private BIOSInformation bios = new BIOSInformation();
		private CDROMInformation cdRom = new CDROMInformation();
		private ComputerSystemInformation computerSystem = new ComputerSystemInformation();
		private HardDriveInformation hardDrive = new HardDriveInformation();
		private MotherboardInformation motherboard = new MotherboardInformation();
		private NetworkInterfaceInformation networkInterface = new NetworkInterfaceInformation();
		private OperatingSystemInformation operatingSystem = new OperatingSystemInformation();
		private ProcessorInformation processor = new ProcessorInformation();
		private SoundCardInformation soundCard = new SoundCardInformation();
		private UserAccountInformation userAccount = new UserAccountInformation();
		private VideoCardInformation videoCard = new VideoCardInformation();

		public BIOSInformation BIOSInformation
		{
			get
			{
				return bios;
			}
		}

		public CDROMInformation CDROMInformation
		{
			get
			{
				return cdRom;
			}
		}

		public ComputerSystemInformation ComputerSystemInformation
		{
			get
			{
				return computerSystem;
			}
		}

		public HardDriveInformation HardDriveInformation
		{
			get
			{
				return hardDrive;
			}
		}

		public MotherboardInformation MotherboardInformation
		{
			get
			{
				return motherboard;
			}
		}

		public NetworkInterfaceInformation NetworkInterfaceInformation
		{
			get
			{
				return networkInterface;
			}
		}

		public OperatingSystemInformation OperatingSystemInformation
		{
			get
			{
				return operatingSystem;
			}
		}

		public ProcessorInformation ProcessorInformation
		{
			get
			{
				return processor;
			}
		}

		public SoundCardInformation SoundCardInformation
		{
			get
			{
				return soundCard;
			}
		}

		public UserAccountInformation UserAccountInformation
		{
			get
			{
				return userAccount;
			}
		}

		public VideoCardInformation VideoCardInformation
		{
			get
			{
				return videoCard;
			}
		}
	}
}
