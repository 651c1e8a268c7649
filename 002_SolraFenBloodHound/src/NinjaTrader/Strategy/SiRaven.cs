/*
 * Declares the rest of SiRaven: the interfaces it implements, the default values of its settings,
 * and a nested converter for percent-style fields. The defaults include a 50-bar ATR period, ATR
 * as the measurement unit, thresholds of 0.8 and a compare ratio of 1.5. The converter parses text
 * with or without a percent sign, and shows a trailing " %" only while MeasurementUnit is Percent.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;

using NinjaTrader.Data;
using NinjaTrader.Indicator;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Design;
using NinjaTrader.Cbi;
using NinjaTrader.Strategy;
using NinjaTrader.Gui;

using SolraFen.BloodHound;
using SolraFen.PlatformServices;
using SolraFen.Utils;
using SolraFen.Controls;
using SolraFen.GarraVan;
using SolraFen.GarraVan.FeatureSets;

using NinjaTrader.Strategy.StateTradeManager;
using NinjaTrader.Strategy.StateTradeManager.ManagedStates;
using NinjaTrader.Strategy.StateTradeManager.ATMStates;

using NinjaTrader.Utils;

namespace NinjaTrader.Strategy
{
	public partial class SiRaven : ServicedStrategy, IRetrieveSettings<ManagedStrategySettings>, IRetrieveSettings<ATMStrategySettings>, ICustomTypeDescriptor, BloodHoundTemplate.IBloodHoundTemplateTypeConverterOptions, IBloodHoundTemplateContainer
	{	
		private bool                     _bHistoricalTradesAllowed = true;
		/// <summary>
		/// Starts as an empty template, so BloodHound returns null until one is loaded.
		/// </summary>
		private BloodHoundTemplate       _BHTemplate = new BloodHoundTemplate();
		private double                   _ConfidenceCompareRatio = 1.5;
		/// <summary>
		/// MinValue means no warning is currently timed.
		/// </summary>
		private DateTime                 _dtTimeWarning = DateTime.MinValue;
		private ETradeManagerUnit        _eMeasurementUnit = ETradeManagerUnit.ATR;
		private int                      _iATRPeriod = 50;
		/// <summary>
		/// -1 means no logic template is selected; the same holds for _iExitLogicTemplate.
		/// </summary>
		private int                      _iEntryLogicTemplate = -1;
		private int                      _iExitLogicTemplate = -1;
		private double                   _LongThreshold = 0.8;
		private double                   _ShortThreshold = 0.8;
		private bool                     _ShowRacingStripes = true;
		private string                   _strATMTemplateName = string.Empty;

		public SiRaven() {}

		/// <summary>
		/// Percent-aware converter that makes its decisions from the SiRaven instance being edited.
		/// </summary>
		public class SmartPercentTypeConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				return (sourceType == typeof(string) || base.CanConvertFrom(context, sourceType));
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				// Text is parsed only while editing a SiRaven. Everything from the first "%"
				// onward is dropped, so "10 %" becomes "10 " and parses to 10, with no division by
				// 100. Other text parses as a plain double.
				if (value is string && context.Instance is SiRaven)
				{
					String strDouble = (String)value;
					if (strDouble.Contains("%"))
						return double.Parse(strDouble.Remove(strDouble.IndexOf("%")));
					else
						return double.Parse(strDouble);
				}
				return base.ConvertFrom(context, culture, value);
			}

			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				// The " %" suffix appears only under the Percent unit, so 0.1 displays as "0.1 %".
				// Other units fall back to the base conversion.
				if (destinationType == typeof(string) && context.Instance is SiRaven)
				{
					SiRaven raven = (SiRaven)context.Instance;
					if (raven.MeasurementUnit == ETradeManagerUnit.Percent)
					{
						double dblValue = (double)value;
						return dblValue.ToString() + " %";
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
