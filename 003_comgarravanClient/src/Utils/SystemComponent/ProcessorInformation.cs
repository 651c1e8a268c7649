using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	/// <summary>
	/// Reads the architecture, clock speed, ID, type and revision of the processor from the WMI
	/// class Win32_Processor. Every field starts as "" and holds the raw value as lower-cased text.
	/// </summary>
	public class ProcessorInformation : SystemComponent
	{
		private string architecture;

		private string currentClockSpeed;

		private string processorId;

		private string processorType;

		private string revision;

		public string Architecture
		{
			get
			{
				return architecture;
			}
		}

		/// <summary>
		/// This is the WMI value as text, not a parsed number.
		/// </summary>
		public string CurrentClockSpeed
		{
			get
			{
				return currentClockSpeed;
			}
		}

		public string ProcessorId
		{
			get
			{
				return processorId;
			}
		}

		public string ProcessorType
		{
			get
			{
				return processorType;
			}
		}

		public string Revision
		{
			get
			{
				return revision;
			}
		}

		public ProcessorInformation()
			: base(new string[1] { "Select Architecture, CurrentClockSpeed, ProcessorID, ProcessorType, Revision From Win32_Processor" })
		{
			architecture = "";
			currentClockSpeed = "";
			processorId = "";
			processorType = "";
			revision = "";
			Initialize();
			// On machines with several processor rows, each field ends with the value from the
			// last row returned.
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name == null)
				{
					continue;
				}
				switch (name)
				{
					case "Architecture":
						architecture = property.Value;
						break;
					case "CurrentClockSpeed":
						currentClockSpeed = property.Value;
						break;
					case "ProcessorId":
						processorId = property.Value;
						break;
					case "ProcessorType":
						processorType = property.Value;
						break;
					case "Revision":
						{
							revision = property.Value;
							break;
						}
				}
			}
		}
	}
}
