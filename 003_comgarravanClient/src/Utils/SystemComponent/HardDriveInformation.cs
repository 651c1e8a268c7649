/*
 * Collects disk models, disk serial numbers and the volume serial numbers of local fixed disks
 * from WMI into three lists. The query set depends on the Windows major version, and each value is
 * appended to the list matching its property name.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class HardDriveInformation : SystemComponent
	{
		private List<string> models;

		private List<string> serialNumbers;

		private List<string> volumeSerialNumbers;

		public List<string> Models
		{
			get
			{
				return models;
			}
		}

		public List<string> SerialNumbers
		{
			get
			{
				return serialNumbers;
			}
		}

		public List<string> VolumeSerialNumbers
		{
			get
			{
				return volumeSerialNumbers;
			}
		}

		/// <summary>
		/// On major version 6 or later, the model and serial come from Win32_DiskDrive in a single
		/// query; earlier versions take the serial from Win32_PhysicalMedia. DriveType=3 limits the
		/// logical disks to local fixed disks.
		/// </summary>
		public HardDriveInformation()
			: base((Environment.OSVersion.Version.Major >= 6) ? new string[2] { "SELECT Model, SerialNumber from Win32_DiskDrive", "SELECT VolumeSerialNumber FROM Win32_LogicalDisk WHERE DriveType=3" } : new string[3] { "SELECT Model from Win32_DiskDrive", "SELECT SerialNumber from Win32_PhysicalMedia", "SELECT VolumeSerialNumber FROM Win32_LogicalDisk WHERE DriveType=3" })
		{
			models = new List<string>();
			serialNumbers = new List<string>();
			volumeSerialNumbers = new List<string>();
			Initialize();
			// The three lists are filled independently, so entries at the same index need not
			// describe the same drive.
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name == null)
				{
					continue;
				}
				switch (name)
				{
					case "Model":
						models.Add(property.Value);
						break;
					case "SerialNumber":
						serialNumbers.Add(property.Value);
						break;
					case "VolumeSerialNumber":
						{
							volumeSerialNumbers.Add(property.Value);
							break;
						}
				}
			}
		}
	}
}
