using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using SolraFen.Indicators;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// An indicator the user chooses as a solver's data: its type, its parameters and the plot
    /// each direction reads. Indicator is the configured copy that is never run; the running
    /// copies are made from it for each owner and bars through the indicator manager. In
    /// template files it is written as an Indicator element whose type attribute names the
    /// indicator's type and whose child elements hold its parameters, followed by LongPlot and
    /// ShortPlot. An indicator type that is not loaded is kept as written.
    /// </summary>
    [TypeConverter(typeof(UserSelectedIndicatorConverter))]
    public class UserSelectedIndicator : ICloneable, IDisposable, IXmlSerializable
    {
        // The parameters of each indicator type, found once.
        private static readonly Dictionary<Type, List<PropertyInfo>> _dicParameters = new Dictionary<Type, List<PropertyInfo>>();

        private IndicatorBase _indicator;
        private string _strLongPlot = string.Empty;
        private string _strShortPlot = string.Empty;
        // An Indicator element whose type is not loaded, kept to be written back unchanged.
        private XElement _xUnresolvedIndicator;
        private string _strUnresolvedType;
        // The managers and owners running copies were made for, dropped on Dispose.
        private readonly List<KeyValuePair<IIndicatorManager, int>> _lstUsedBy = new List<KeyValuePair<IIndicatorManager, int>>();

        /// <summary>
        /// No indicator chosen.
        /// </summary>
        public UserSelectedIndicator()
        {
        }

        /// <summary>
        /// The indicator given, with its parameters as they are set.
        /// </summary>
        public UserSelectedIndicator(IndicatorBase indicator)
        {
            _indicator = indicator;
        }

        #region Properties

        /// <summary>
        /// The configured indicator, or null when none is chosen. Its parameters and its
        /// CalculateOnBarClose setting are copied to the running copies made after they change.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public IndicatorBase Indicator
        {
            get { return _indicator; }
            set
            {
                _indicator = value;
                _xUnresolvedIndicator = null;
                _strUnresolvedType = null;
            }
        }

        /// <summary>
        /// The full type name of the chosen indicator; empty for none. Setting a name (full or
        /// short) configures a new indicator of that type with its default parameters.
        /// </summary>
        [DisplayName("\rIndicator"), Description("The type of the indicator.")]
        [TypeConverter(typeof(IndicatorTypeConverter))]
        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
        public string IndicatorType
        {
            get
            {
                if (_indicator != null)
                    return _indicator.GetType().FullName;
                return _strUnresolvedType ?? string.Empty;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Indicator = null;
                    return;
                }
                if (_indicator != null && (_indicator.GetType().FullName == value || _indicator.GetType().Name == value))
                    return;
                Type type = FindIndicatorType(value);
                if (type == null)
                    throw new ArgumentException(string.Format("There is no indicator named '{0}'.", value));
                Indicator = (IndicatorBase)Activator.CreateInstance(type);
            }
        }

        /// <summary>
        /// The name of the plot (or series property) read for long evaluations; the first plot
        /// when empty or not found.
        /// </summary>
        [DisplayName("Long Plot"), Description("The plot read for long evaluations; empty for the first plot.")]
        [NotifyParentProperty(true)]
        public string LongPlot
        {
            get { return _strLongPlot; }
            set { _strLongPlot = value ?? string.Empty; }
        }

        /// <summary>
        /// The name of the plot (or series property) read for short evaluations; the first plot
        /// when empty or not found.
        /// </summary>
        [DisplayName("Short Plot"), Description("The plot read for short evaluations; empty for the first plot.")]
        [NotifyParentProperty(true)]
        public string ShortPlot
        {
            get { return _strShortPlot; }
            set { _strShortPlot = value ?? string.Empty; }
        }

        #endregion

        #region Running the indicator

        /// <summary>
        /// The running copy of the indicator for the owner on the bars, made through the manager
        /// the first time and reused after; null when no indicator is chosen. Both directions use
        /// the same copy and differ only in the plot they read. Throws when the chosen type is not
        /// loaded.
        /// </summary>
        public IndicatorBase GetIndicator(IIndicatorManager manager, MarketPosition direction, IUserSelectedIndicatorContainer owner, Bars bars)
        {
            if (_indicator == null)
            {
                if (!string.IsNullOrEmpty(_strUnresolvedType))
                    throw new InvalidOperationException(string.Format("The indicator type '{0}' is not available.", _strUnresolvedType));
                return null;
            }
            if (manager == null)
                throw new ArgumentNullException("manager");
            if (owner == null)
                throw new ArgumentNullException("owner");
            RememberUse(manager, owner.ID);
            return manager.GetIndicator<IndicatorBase>(owner.ID, GetKey(), bars, CreateRunningCopy);
        }

        /// <summary>
        /// The series the direction reads (LongPlot or ShortPlot) of the running copy: a
        /// DataSeries, BoolSeries, IntSeries or other IDataSeries. Null when no indicator is
        /// chosen. Throws IndicatorDataSeriesNotInitializedException while the series holds no
        /// bar yet.
        /// </summary>
        public object GetValue(IIndicatorManager manager, IUserSelectedIndicatorContainer owner, Bars bars, MarketPosition direction)
        {
            IndicatorBase running = GetIndicator(manager, direction, owner, bars);
            if (running == null)
                return null;
            List<KeyValuePair<string, object>> lstSeries = GetSeries(running);
            if (lstSeries.Count == 0)
                throw new InvalidOperationException(string.Format("The indicator {0} has no plots.", running.GetType().Name));
            string strPlot = direction == MarketPosition.Long ? _strLongPlot : _strShortPlot;
            object series = lstSeries[0].Value;
            foreach (var entry in lstSeries)
            {
                if (string.Equals(entry.Key, strPlot, StringComparison.OrdinalIgnoreCase))
                {
                    series = entry.Value;
                    break;
                }
            }
            CheckInitialized(running, series);
            return series;
        }

        /// <summary>
        /// Every series of the running copy: its plots, then its other public series. Null when no
        /// indicator is chosen. Throws IndicatorDataSeriesNotInitializedException while the
        /// series hold no bar yet.
        /// </summary>
        public object[] GetValues(IIndicatorManager manager, IUserSelectedIndicatorContainer owner, Bars bars, MarketPosition direction)
        {
            IndicatorBase running = GetIndicator(manager, direction, owner, bars);
            if (running == null)
                return null;
            List<KeyValuePair<string, object>> lstSeries = GetSeries(running);
            foreach (var entry in lstSeries)
                CheckInitialized(running, entry.Value);
            return lstSeries.Select(e => e.Value).ToArray();
        }

        /// <summary>
        /// Brings the owner's running copy on the bars up to date, if one has been made.
        /// </summary>
        public void OnUpdate(IIndicatorServices parent, IUserSelectedIndicatorContainer owner, Bars bars)
        {
            if (_indicator == null || owner == null)
                return;
            IIndicatorManager manager = parent.GetService<IIndicatorManager>();
            IndicatorBase running = manager.GetIndicator<IndicatorBase>(owner.ID, GetKey(), bars, null);
            if (running != null)
                running.Update();
        }

        /// <summary>
        /// A new indicator of the configured type with the configured parameters and settings.
        /// </summary>
        private IndicatorBase CreateRunningCopy()
        {
            IndicatorBase copy = CopyOf(_indicator);
            copy.CalculateOnBarClose = _indicator.CalculateOnBarClose;
            copy.BarsRequired = _indicator.BarsRequired;
            return copy;
        }

        /// <summary>
        /// Names the running copy: the type, the parameter values and CalculateOnBarClose, so a
        /// change to any of them makes a new copy.
        /// </summary>
        private string GetKey()
        {
            var sb = new StringBuilder("UserSelectedIndicator:");
            sb.Append(_indicator.GetType().FullName).Append('(');
            bool bFirst = true;
            foreach (PropertyInfo prop in GetParameters(_indicator.GetType()))
            {
                if (!bFirst)
                    sb.Append(';');
                bFirst = false;
                sb.Append(prop.Name).Append('=').Append(ParameterToString(prop, _indicator));
            }
            sb.Append(")CalculateOnBarClose=").Append(_indicator.CalculateOnBarClose);
            return sb.ToString();
        }

        private void RememberUse(IIndicatorManager manager, int iOwnerId)
        {
            lock (_lstUsedBy)
            {
                foreach (var used in _lstUsedBy)
                {
                    if (ReferenceEquals(used.Key, manager) && used.Value == iOwnerId)
                        return;
                }
                _lstUsedBy.Add(new KeyValuePair<IIndicatorManager, int>(manager, iOwnerId));
            }
        }

        private static void CheckInitialized(IndicatorBase running, object series)
        {
            int iCount;
            if (series is IDataSeries)
                iCount = ((IDataSeries)series).Count;
            else if (series is BoolSeries)
                iCount = ((BoolSeries)series).Count;
            else if (series is IntSeries)
                iCount = ((IntSeries)series).Count;
            else
                return;
            if (iCount <= 0)
                throw new IndicatorDataSeriesNotInitializedException(running);
        }

        #endregion

        #region Reflection helpers

        /// <summary>
        /// The indicator's parameters: the public properties it declares (not those of the
        /// platform's base classes) that can be read, written and converted to and from text,
        /// sorted by name.
        /// </summary>
        private static List<PropertyInfo> GetParameters(Type type)
        {
            lock (_dicParameters)
            {
                List<PropertyInfo> lstCached;
                if (!_dicParameters.TryGetValue(type, out lstCached))
                {
                    lstCached = FindParameters(type);
                    _dicParameters.Add(type, lstCached);
                }
                return lstCached;
            }
        }

        private static List<PropertyInfo> FindParameters(Type type)
        {
            var lstParameters = new List<PropertyInfo>();
            foreach (PropertyInfo prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.DeclaringType == typeof(IndicatorBase) || prop.DeclaringType == typeof(NinjaTrader.Indicator.Indicator)
                    || !typeof(IndicatorBase).IsAssignableFrom(prop.DeclaringType))
                    continue;
                if (!prop.CanRead || !prop.CanWrite || prop.GetSetMethod() == null || prop.GetIndexParameters().Length > 0)
                    continue;
                if (prop.IsDefined(typeof(XmlIgnoreAttribute), true))
                    continue;
                var browsable = (BrowsableAttribute)Attribute.GetCustomAttribute(prop, typeof(BrowsableAttribute));
                if (browsable != null && !browsable.Browsable)
                    continue;
                TypeConverter converter = TypeDescriptor.GetConverter(prop.PropertyType);
                if (!converter.CanConvertFrom(typeof(string)) || !converter.CanConvertTo(typeof(string)))
                    continue;
                lstParameters.Add(prop);
            }
            lstParameters.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            return lstParameters;
        }

        private static string ParameterToString(PropertyInfo prop, object indicator)
        {
            object value = prop.GetValue(indicator, null);
            return TypeDescriptor.GetConverter(prop.PropertyType).ConvertToInvariantString(value);
        }

        /// <summary>
        /// A new indicator of the same type with the same parameter values.
        /// </summary>
        private static IndicatorBase CopyOf(IndicatorBase indicator)
        {
            var copy = (IndicatorBase)Activator.CreateInstance(indicator.GetType());
            foreach (PropertyInfo prop in GetParameters(indicator.GetType()))
                prop.SetValue(copy, prop.GetValue(indicator, null), null);
            return copy;
        }

        /// <summary>
        /// The series the indicator offers, by name: each plot (named as the plot), then each
        /// public series property it declares that is not one of its plots.
        /// </summary>
        private static List<KeyValuePair<string, object>> GetSeries(IndicatorBase indicator)
        {
            var lstSeries = new List<KeyValuePair<string, object>>();
            DataSeries[] values = indicator.Values;
            var plots = indicator.Plots;
            for (int i = 0; i < values.Length; i++)
            {
                string strName = i < plots.Length && !string.IsNullOrEmpty(plots[i].Name) ? plots[i].Name : "Plot" + i;
                lstSeries.Add(new KeyValuePair<string, object>(strName, values[i]));
            }
            foreach (PropertyInfo prop in indicator.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.DeclaringType == typeof(IndicatorBase) || prop.DeclaringType == typeof(NinjaTrader.Indicator.Indicator)
                    || !prop.CanRead || prop.GetIndexParameters().Length > 0)
                    continue;
                Type t = prop.PropertyType;
                if (!typeof(IDataSeries).IsAssignableFrom(t) && !typeof(BoolSeries).IsAssignableFrom(t) && !typeof(IntSeries).IsAssignableFrom(t))
                    continue;
                object series;
                try
                {
                    series = prop.GetValue(indicator, null);
                }
                catch (TargetInvocationException)
                {
                    continue;
                }
                if (series == null || lstSeries.Any(e => ReferenceEquals(e.Value, series)))
                    continue;
                lstSeries.Add(new KeyValuePair<string, object>(prop.Name, series));
            }
            return lstSeries;
        }

        /// <summary>
        /// The indicator types that can be chosen: public, concrete indicators with a public
        /// parameterless constructor in the loaded assemblies.
        /// </summary>
        private static List<Type> GetIndicatorTypes()
        {
            var lstTypes = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    if (type.IsPublic && !type.IsAbstract && typeof(IndicatorBase).IsAssignableFrom(type)
                        && !typeof(NinjaTrader.Strategy.StrategyBase).IsAssignableFrom(type)
                        && type.GetConstructor(Type.EmptyTypes) != null)
                        lstTypes.Add(type);
                }
            }
            return lstTypes;
        }

        /// <summary>
        /// The indicator type with this full name, or else with this short name; null if none.
        /// </summary>
        private static Type FindIndicatorType(string strName)
        {
            List<Type> lstTypes = GetIndicatorTypes();
            return lstTypes.FirstOrDefault(t => t.FullName == strName)
                ?? lstTypes.FirstOrDefault(t => t.Name == strName);
        }

        #endregion

        #region ICloneable, IDisposable

        /// <summary>
        /// A copy with its own configured indicator of the same type and parameters.
        /// </summary>
        public object Clone()
        {
            var copy = new UserSelectedIndicator();
            copy._strLongPlot = _strLongPlot;
            copy._strShortPlot = _strShortPlot;
            copy._strUnresolvedType = _strUnresolvedType;
            copy._xUnresolvedIndicator = _xUnresolvedIndicator == null ? null : new XElement(_xUnresolvedIndicator);
            if (_indicator != null)
            {
                copy._indicator = CopyOf(_indicator);
                copy._indicator.CalculateOnBarClose = _indicator.CalculateOnBarClose;
                copy._indicator.BarsRequired = _indicator.BarsRequired;
            }
            return copy;
        }

        /// <summary>
        /// Drops the running copies made for the owners of this selection; the selection itself
        /// is kept.
        /// </summary>
        public void Dispose()
        {
            List<KeyValuePair<IIndicatorManager, int>> lstUsedBy;
            lock (_lstUsedBy)
            {
                lstUsedBy = new List<KeyValuePair<IIndicatorManager, int>>(_lstUsedBy);
                _lstUsedBy.Clear();
            }
            foreach (var used in lstUsedBy)
                used.Key.RemoveIndicatorsAssociatedWith(used.Value);
        }

        #endregion

        /// <summary>
        /// The indicator's name and parameter values, such as "SMA(14)"; "(none)" when none is
        /// chosen.
        /// </summary>
        public override string ToString()
        {
            if (_indicator == null)
                return string.IsNullOrEmpty(_strUnresolvedType) ? "(none)" : _strUnresolvedType + " (not available)";
            var lstValues = GetParameters(_indicator.GetType()).Select(p => Convert.ToString(p.GetValue(_indicator, null), CultureInfo.CurrentCulture));
            return _indicator.GetType().Name + "(" + string.Join(", ", lstValues) + ")";
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            Indicator = null;
            _strLongPlot = string.Empty;
            _strShortPlot = string.Empty;
            reader.MoveToContent();
            bool bEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (bEmpty)
                return;
            while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                switch (reader.LocalName)
                {
                    case "Indicator":
                        ReadIndicator((XElement)XNode.ReadFrom(reader));
                        break;
                    case "LongPlot":
                        LongPlot = reader.ReadElementContentAsString();
                        break;
                    case "ShortPlot":
                        ShortPlot = reader.ReadElementContentAsString();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Configures the indicator an Indicator element describes. A parameter that the type no
        /// longer has, or whose text does not convert, keeps its default.
        /// </summary>
        private void ReadIndicator(XElement xIndicator)
        {
            XAttribute xType = xIndicator.Attributes().FirstOrDefault(a => a.Name.LocalName == "type");
            string strType = xType == null ? string.Empty : xType.Value;
            Type type = string.IsNullOrEmpty(strType) ? null : FindIndicatorType(strType);
            if (type == null)
            {
                Indicator = null;
                _strUnresolvedType = strType;
                _xUnresolvedIndicator = xIndicator;
                return;
            }
            var indicator = (IndicatorBase)Activator.CreateInstance(type);
            List<PropertyInfo> lstParameters = GetParameters(type);
            foreach (XElement xParameter in xIndicator.Elements())
            {
                PropertyInfo prop = lstParameters.FirstOrDefault(p => p.Name == xParameter.Name.LocalName);
                if (prop == null)
                    continue;
                try
                {
                    object value = TypeDescriptor.GetConverter(prop.PropertyType).ConvertFromInvariantString(xParameter.Value);
                    prop.SetValue(indicator, value, null);
                }
                catch (Exception)
                {
                    // The default value stays.
                }
            }
            Indicator = indicator;
        }

        public void WriteXml(XmlWriter writer)
        {
            if (_indicator != null)
            {
                writer.WriteStartElement("Indicator");
                writer.WriteAttributeString("type", _indicator.GetType().FullName);
                foreach (PropertyInfo prop in GetParameters(_indicator.GetType()))
                {
                    writer.WriteStartElement(prop.Name);
                    writer.WriteAttributeString("type", prop.PropertyType.FullName);
                    writer.WriteString(ParameterToString(prop, _indicator));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            else if (_xUnresolvedIndicator != null)
            {
                _xUnresolvedIndicator.WriteTo(writer);
            }
            writer.WriteElementString("LongPlot", _strLongPlot);
            writer.WriteElementString("ShortPlot", _strShortPlot);
        }

        #endregion

        #region Property grid

        /// <summary>
        /// Shows the selection as its text, expanding to the indicator type, the plots and the
        /// indicator's parameters.
        /// </summary>
        private class UserSelectedIndicatorConverter : ExpandableObjectConverter
        {
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                var lstProperties = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(value, attributes))
                    lstProperties.Add(pd);
                var selection = value as UserSelectedIndicator;
                if (selection != null && selection.Indicator != null)
                {
                    foreach (PropertyInfo prop in GetParameters(selection.Indicator.GetType()))
                        lstProperties.Add(new ParameterDescriptor(prop));
                }
                return new PropertyDescriptorCollection(lstProperties.ToArray());
            }
        }

        /// <summary>
        /// A parameter of the configured indicator, shown as a property of the selection.
        /// </summary>
        private class ParameterDescriptor : PropertyDescriptor
        {
            private readonly PropertyInfo _prop;

            public ParameterDescriptor(PropertyInfo prop)
                : base(prop.Name, Attribute.GetCustomAttributes(prop).Concat(new Attribute[] { new NotifyParentPropertyAttribute(true) }).ToArray())
            {
                _prop = prop;
            }

            public override Type ComponentType
            {
                get { return typeof(UserSelectedIndicator); }
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type PropertyType
            {
                get { return _prop.PropertyType; }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                IndicatorBase indicator = ((UserSelectedIndicator)component).Indicator;
                return indicator == null ? null : _prop.GetValue(indicator, null);
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                IndicatorBase indicator = ((UserSelectedIndicator)component).Indicator;
                if (indicator != null)
                {
                    _prop.SetValue(indicator, value, null);
                    OnValueChanged(component, EventArgs.Empty);
                }
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }

        /// <summary>
        /// Offers the names of the indicator types that can be chosen.
        /// </summary>
        private class IndicatorTypeConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var names = GetIndicatorTypes().OrderBy(t => t.Name).Select(t => t.FullName).ToList();
                names.Insert(0, string.Empty);
                return new StandardValuesCollection(names);
            }
        }

        #endregion
    }
}
