/*
 * Describes the Unix volume mounted at a path ("/" by default). ReadFstab runs first and finds the
 * line whose second field is the mount point, taking a UUID from a UUID= entry and the file system
 * type. ReadMountInformation then takes the device path and type from /etc/mtab, overriding the
 * fstab type. It searches /dev/disk/by-uuid for a link whose Class3 result ends with the device
 * name, reads the block device model from sysfs, gets the total size from DriveInfo, and builds a
 * volume identifier. This order matters because the device path that the later lookups need comes
 * only from mtab.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace ns1
{
	internal class UnixVolumeInformation
	{
		private long totalSize;

		private string devicePath;

		private string fileSystemType;

		private string volumeIdentifier;

		private string deviceModel;

		private string mountPoint;

		/// <summary>
		/// Either fstab or the by-uuid lookup may set this; the by-uuid lookup runs later and
		/// overwrites it when it finds a match.
		/// </summary>
		private string uuid;

		internal UnixVolumeInformation()
		{
			devicePath = "";
			fileSystemType = "";
			volumeIdentifier = "";
			deviceModel = "";
			mountPoint = "/";
			uuid = "";
			ReadFstab();
			ReadMountInformation();
		}

		internal UnixVolumeInformation(string mountPoint)
		{
			devicePath = "";
			fileSystemType = "";
			volumeIdentifier = "";
			deviceModel = "";
			this.mountPoint = "/";
			uuid = "";
			this.mountPoint = mountPoint;
			ReadFstab();
			ReadMountInformation();
		}

		private void ReadFstab()
		{
			string text = null;
			// A missing or unreadable /etc/fstab throws out of the constructor.
			string[] array = File.ReadAllLines("/etc/fstab");
			for (int i = 0; i < array.Length; i++)
			{
				text = array[i];
				// Lines that start with # are comments. Lines that are indented before a # are
				// still split.
				if (!text.StartsWith("#", StringComparison.Ordinal))
				{
					string text2 = text;
					char[] separator = new char[]
					{
						' ',
						'\t'
					};
					string[] array2 = text2.Split(separator, StringSplitOptions.RemoveEmptyEntries);
					// The split fields are device, mount point and type. Lines with fewer than
					// three fields are skipped, and only the first matching line is used.
					if (array2.Length >= 3 && array2[1] == this.mountPoint)
					{
						if (text.StartsWith("UUID=", StringComparison.OrdinalIgnoreCase))
						{
							// For example, "UUID=1234-ABCD / ext4 defaults" gives "1234-ABCD"
							// after the five characters of the prefix are dropped.
							this.uuid = array2[0].Substring(5);
							this.volumeIdentifier = this.uuid;
						}
						this.fileSystemType = array2[2];
						break;
					}
				}
			}
		}

		private void ReadMountInformation()
		{
			string text = null;
			string[] array = File.ReadAllLines("/etc/mtab");
			for (int i = 0; i < array.Length; i++)
			{
				text = array[i];
				if (!text.StartsWith("#", StringComparison.Ordinal))
				{
					string text2 = text;
					char[] separator = new char[]
					{
						' ',
						'\t'
					};
					string[] array2 = text2.Split(separator, StringSplitOptions.RemoveEmptyEntries);
					// The first matching mtab line wins, and its device path and type replace
					// anything taken from fstab.
					if (array2.Length >= 3 && array2[1] == this.mountPoint)
					{
						this.devicePath = array2[0];
						this.fileSystemType = array2[2];
						break;
					}
				}
			}
			string text3 = null;
			if (Directory.Exists(GetUuidDirectory()))
			{
				array = Directory.GetFiles(GetUuidDirectory());
				for (int j = 0; j < array.Length; j++)
				{
					text = array[j];
					Class3 command = new Class3();
					command.method_0(text);
					command.method_1("readlink");
					command.method_3(Class3.smethod_0(Enum0.const_1));
					command.method_6();
					text3 = command.method_5().Trim();
					// The trimmed result is compared by suffix against the device name, so a
					// result ending in "sda1" matches the device /dev/sda1. The link's file name
					// then becomes the UUID.
					if (text3.EndsWith(this.GetDeviceName(), StringComparison.Ordinal))
					{
						this.uuid = Path.GetFileName(text);
						this.volumeIdentifier = this.uuid;
						break;
					}
				}
			}
			if (File.Exists(GetModelFilePath()))
			{
				// The model text is used exactly as read, without trimming.
				this.deviceModel = File.ReadAllText(GetModelFilePath());
			}
			DriveInfo driveInfo = new DriveInfo(this.mountPoint);
			this.totalSize = driveInfo.TotalSize;
			if (string.IsNullOrEmpty(this.volumeIdentifier))
			{
				// This applies only when no UUID was found. For example, model "disk", size
				// 500107862016 and type "ext4" give "disk500107862016ext4"; XmlConvert writes the
				// size with invariant digits.
				this.volumeIdentifier = this.deviceModel + XmlConvert.ToString(this.totalSize) + this.fileSystemType;
			}
		}

		internal string GetDevicePath()
		{
			return this.devicePath;
		}

		internal string GetUuidDirectory()
		{
			return "/dev/disk/by-uuid";
		}

		/// <summary>
		/// Keeps the characters before the first digit of the device name. For example, "sda1"
		/// gives "sda", which GetModelFilePath turns into /sys/block/sda/device/model.
		/// </summary>
		internal string GetBlockDeviceName()
		{
			if (string.IsNullOrEmpty(GetDeviceName()))
			{
				return "";
			}
			StringBuilder stringBuilder = new StringBuilder();
			char[] array = GetDeviceName().ToCharArray();
			foreach (char c in array)
			{
				if (char.IsDigit(c))
				{
					break;
				}
				stringBuilder.Append(c);
			}
			return stringBuilder.ToString();
		}

		internal string GetVolumeIdentifier()
		{
			return this.volumeIdentifier;
		}

		internal string GetModelFilePath()
		{
			return "/sys/block/" + GetBlockDeviceName() + "/device/model";
		}

		/// <summary>
		/// Turns the mount point into a name. "/" gives "root", "/home/my data" gives
		/// "root-home-my_data", and an empty mount point gives "".
		/// </summary>
		internal string GetMountName()
		{
			if (string.IsNullOrEmpty(this.mountPoint))
			{
				return "";
			}
			if (this.mountPoint != "/")
			{
				return "root" + this.mountPoint.Replace("/", "-").Replace(" ", "_");
			}
			return "root";
		}

		/// <summary>
		/// Removes every "/dev/" in the path, so "/dev/sda1" becomes "sda1", and an empty device
		/// path gives "".
		/// </summary>
		internal string GetDeviceName()
		{
			return GetDevicePath().Replace("/dev/", "");
		}
	}
}
