/*
 * Base class for the hardware readers that use WMI. A subclass passes its queries to the
 * constructor, calls Initialize from its own constructor, and then reads Properties. RunQuery runs
 * each query against root\CIMV2 and turns every non-empty property into a name/value pair of
 * lower-cased text. String arrays are flattened into space-separated text, and "ata device" is
 * removed from other values. A row is kept only if ShouldIgnore rejected none of its values. WMI
 * errors are swallowed, which leaves the list short or empty.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public abstract class SystemComponent
	{
		private string[] queries;
		private List<SystemComponentProperty> properties = new List<SystemComponentProperty>();

		protected List<SystemComponentProperty> Properties
		{
			get
			{
				return properties;
			}
		}

		protected SystemComponent(string[] wmiQueries)
		{
			queries = wmiQueries;
		}

		/// <summary>
		/// Null or empty query strings are skipped, so a subclass can pass an empty slot.
		/// </summary>
		protected void Initialize()
		{
			string[] array = queries;
			string[] array2 = array;
			foreach (string text in array2)
			{
				if (!string.IsNullOrEmpty(text))
				{
					RunQuery(text);
				}
			}
		}

		private void RunQuery(string query)
		{
			bool flag = false;
			string text = "";
			ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("root\\CIMV2", query);
			try
			{
				foreach (ManagementObject item in managementObjectSearcher.Get())
				{
					List<SystemComponentProperty> list = new List<SystemComponentProperty>();
					foreach (PropertyData property in item.Properties)
					{
						try
						{
							// Null or empty values are skipped without adding a pair, so the
							// matching subclass field keeps its default.
							if (property.Value == null || string.IsNullOrEmpty(property.Value.ToString()))
							{
								continue;
							}
							string text2 = property.Value.GetType().ToString();
							if (text2 != null && text2 == "System.String[]")
							{
								string[] array = (string[])property.Value;
								string[] array2 = array;
								foreach (string text3 in array2)
								{
									text = text + text3.ToLowerInvariant() + " ";
								}
							}
							else
							{
								text = property.Value.ToString().ToLowerInvariant();
								text = text.Replace("ata device", "");
							}
						}
						catch (Exception)
						{
						}
						// Rejecting a single value drops every pair already gathered for that row.
						if (ShouldIgnore(text))
						{
							flag = true;
							break;
						}
						list.Add(new SystemComponentProperty(property.Name, text));
					}
					if (!flag)
					{
						// Appends the row's pairs as a group, so pairs from the same object stay
						// next to each other.
						properties.InsertRange(properties.Count, list);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The base version rejects only null or empty text. Overrides add their own checks and
		/// then defer to this one.
		/// </summary>
		protected virtual bool ShouldIgnore(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				return false;
			}
			return true;
		}
	}
}
