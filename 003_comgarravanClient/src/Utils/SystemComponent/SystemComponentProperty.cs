/*
 * A name/value pair produced by a WMI property. Both constructors start the fields at "" and then
 * assign the arguments, so the one-argument form leaves Value as "".
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class SystemComponentProperty
	{
		private string propertyName;

		private string propertyValue;

		public string Name
		{
			get
			{
				return propertyName;
			}
			set
			{
				propertyName = value;
			}
		}

		public string Value
		{
			get
			{
				return propertyValue;
			}
			set
			{
				propertyValue = value;
			}
		}

		public SystemComponentProperty(string name)
		{
			propertyName = "";
			propertyValue = "";
			propertyName = name;
		}

		public SystemComponentProperty(string name, string value)
		{
			propertyName = "";
			propertyValue = "";
			propertyName = name;
			propertyValue = value;
		}
	}
}
