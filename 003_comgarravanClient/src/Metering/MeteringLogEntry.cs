#region using

using System;
using System.Xml;

using com.garravan.Client.Utils;

#endregion

namespace com.garravan.Client.Metering
{
    /// <summary>
    /// Represents a single log entry written by the metering process.  Each log entry will contain the user name of the person who used the software and the
    /// NetBIOS and DNS name of the computer used to access the software.
    /// </summary>
    public class MeteringLogEntry
    {
        #region enum MeteringLogEntryEvent

        /// <summary>
        /// Represents all possible metering event types.
        /// </summary>
        public enum MeteringLogEntryEvent
        {
            /// <summary>
            /// Specified event type is unknown.
            /// </summary>
            unknown,

            /// <summary>
            /// The start of a usage of the software.
            /// </summary>
            start,

            /// <summary>
            /// The end of a usage of the software.
            /// </summary>
            end
        }

        #endregion

        #region private variables

        private DateTime _enteredDate = DateTime.MinValue;
        private string _logSessionId = "";
        private string _eventString = "";
        private string _eventData = "";
        private string _netBiosName = "";
        private string _dnsName = "";
        private string _userName = "";
        private string _applicationName = "";

        #endregion

        #region constructors

        /// <summary>
        /// Creates an empty MeteringLogEntry class.
        /// </summary>
        public MeteringLogEntry()
        {
            Initialize(MeteringLogEntryEvent.unknown, "", "");
        }

        /// <summary>
        /// Creates a MeteringLogEntry class based on a MeteringLogEntryEvent enum value.
        /// </summary>
        /// <param name="e">A MeteringLogEntryEvent representing the log entry.</param>
        public MeteringLogEntry(MeteringLogEntryEvent e)
        {
            Initialize(e, "", "");
        }

        /// <summary>
        /// Creates a MeteringLogEntry class based on an application name.  The Event property will be set to unknown.
        /// </summary>
        /// <param name="applicationName">An application name to associate with the log entry.</param>
        public MeteringLogEntry(string applicationName)
        {
            Initialize(MeteringLogEntryEvent.unknown, "", applicationName);
        }

        /// <summary>
        /// Creates a MeteringLogEntry class based on an XML node from a Product Licensing and Update Service response.
        /// </summary>
        /// <param name="xml">An XML node from a Product Licensing and Update Service response.</param>
        public MeteringLogEntry(XmlNode xml)
        {
            // The XmlHelper readers fill fields by reference, so fields whose node is absent keep
            // their declared defaults (MinValue date, empty strings); this constructor never calls
            // Initialize, so no machine, user or time values are filled in.
            XmlHelper.GetIso8601DateTimeNodeValue(xml, "EnteredDate", ref _enteredDate);
            XmlHelper.GetNodeValue(xml, "LogSessionID", ref _logSessionId);
            XmlHelper.GetNodeValue(xml, "Event", ref _eventString);
            XmlHelper.GetNodeValue(xml, "EventData", ref _eventData);
            XmlHelper.GetNodeValue(xml, "NetBIOSName", ref _netBiosName);
            XmlHelper.GetNodeValue(xml, "DNSName", ref _dnsName);
            XmlHelper.GetNodeValue(xml, "UserName", ref _userName);
            XmlHelper.GetNodeValue(xml, "ApplicationName", ref _applicationName);
        }

        /// <summary>
        /// Creates a MeteringLogEntry class based on a MeteringLogEntryEvent enum value and additional event data.
        /// </summary>
        /// <param name="e">A MeteringLogEntryEvent representing the log entry.</param>
        /// <param name="eventData">A string specifying additional details about the log entry.</param>
        public MeteringLogEntry(MeteringLogEntryEvent e, string eventData)
        {
            Initialize(e, eventData, "");
        }

        /// <summary>
        /// Creates a MeteringLogEntry class based on a MeteringLogEntryEvent enum value and an application name.
        /// </summary>
        /// <param name="e">A MeteringLogEntryEvent representing the log entry.</param>
        /// <param name="eventData">A string specifying additional details about the log entry.</param>
        /// <param name="applicationName">An application name to associate with the log entry.</param>
        public MeteringLogEntry(MeteringLogEntryEvent e, string eventData, string applicationName)
        {
            Initialize(e, eventData, applicationName);
        }
        
        /// <summary>
        /// Sets up the instance variables necessary for the structure representation.
        /// </summary>
        private void Initialize(MeteringLogEntryEvent meteringLogEntryEvent, string eventData, string applicationName)
        {
            EnteredDate = DateTime.Now;
            // Format "B" gives a braced GUID, lowercased so the same session id always serializes
            // identically across entries.
            LogSessionID = Guid.NewGuid().ToString("B").ToLowerInvariant();
            Event = meteringLogEntryEvent;
            EventData = eventData;
            NetBIOSName = Environment.MachineName;
            // Resolves the fully qualified host name through DNS; this can block or throw when
            // name resolution fails, which makes every constructor except the XML one depend on
            // the network.
            DNSName = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).HostName;
            UserName = Environment.UserName;

            // A null or empty application name falls back to the entry assembly's file name
            // without extension.
            if (String.IsNullOrEmpty(applicationName))
            {
                // GetEntryAssembly can be null when hosted from unmanaged code, in which case this
                // line throws.
                applicationName = System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().Location);

                // One trailing underscore is stripped, so an executable named "App_.exe" is logged
                // as "App".
                if (applicationName.EndsWith("_", StringComparison.Ordinal))
                    applicationName = applicationName.Substring(0, applicationName.Length - 1);
            }

            ApplicationName = applicationName;
        }

        #endregion

        #region public functions

        /// <summary>
        /// Converts the class structure into an XML document.
        /// </summary>
        /// <returns>An XmlDocument containing the MeteringLogEntry in XML format.</returns>
        public virtual XmlDocument ToXml()
        {
            XmlDocument thisXml;

            #region create the base xml document

            thisXml = XmlHelper.CreateDocument("LogEntry");

            // Converted to UTC and written as sortable "s" format plus "Z", e.g. 2:30 PM local at
            // UTC+2 becomes "...T12:30:00Z".
            XmlHelper.AddNewElement(ref thisXml, "EnteredDate", EnteredDate.ToUniversalTime().ToString("s") + "Z");
            XmlHelper.AddNewElement(ref thisXml, "LogSessionID", LogSessionID);

            // Event and EventData are omitted when empty, so an unknown event produces no Event
            // element at all, which the Event getter reads back as unknown.
            if (!String.IsNullOrEmpty(EventString))
                XmlHelper.AddNewElement(ref thisXml, "Event", EventString);

            if (!String.IsNullOrEmpty(EventData))
                XmlHelper.AddNewElement(ref thisXml, "EventData", EventData);

            XmlHelper.AddNewElement(ref thisXml, "NetBIOSName", NetBIOSName);
            XmlHelper.AddNewElement(ref thisXml, "DNSName", DNSName);
            XmlHelper.AddNewElement(ref thisXml, "UserName", UserName);
            XmlHelper.AddNewElement(ref thisXml, "ApplicationName", ApplicationName);

            #endregion

            return thisXml;
        }

        #endregion

        #region public access functions

        /// <summary>
        /// The name of the application that processed the license check.  If the value was not set during construction, the default value
        /// will be the name of the executable that started the application.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return _applicationName;
            }

            set
            {
                _applicationName = value;
            }
        }

        /// <summary>
        /// The DNS name of the computer that is using the software.
        /// </summary>
        public string DNSName
        {
            get
            {
                return _dnsName;
            }

            set
            {
                _dnsName = value;
            }
        }

        /// <summary>
        /// The date and time the log entry was created.
        /// </summary>
        public DateTime EnteredDate
        {
            get
            {
                return _enteredDate;
            }

            set
            {
                _enteredDate = value;
            }
        }

        /// <summary>
        /// The type of event to be logged.  Possible values are Start, End, and Unknown.
        /// </summary>
        public MeteringLogEntryEvent Event
        {
            get
            {
                // Empty string maps to unknown; Enum.Parse is case-sensitive here, so "Start" or
                // any unrecognized text also falls back to unknown instead of throwing.
                if (String.IsNullOrEmpty(_eventString))
                    return MeteringLogEntryEvent.unknown;
                else
                {
                    try
                    {
                        return (MeteringLogEntryEvent)Enum.Parse(typeof(MeteringLogEntryEvent), _eventString);
                    }
                    catch
                    {
                        return MeteringLogEntryEvent.unknown;
                    }
                }
            }

            set
            {
                string eventName = value.ToString();

                // Unknown is stored as an empty string so it round-trips through ToXml as a
                // missing Event element.
                if (eventName == MeteringLogEntryEvent.unknown.ToString())
                    eventName = "";

                _eventString = eventName;
            }
        }

        /// <summary>
        /// Extra data about the log entry.
        /// </summary>
        public string EventData
        {
            get
            {
                return _eventData;
            }

            set
            {
                _eventData = value;
            }
        }

        /// <summary>
        /// Access to the event as a string rather than from the enum value.
        /// </summary>
        public string EventString
        {
            get
            {
                return _eventString;
            }

            set
            {
                _eventString = value;
            }
        }

        /// <summary>
        /// This value can be used to correlate different events that take place within one application session.  You can use it to associate a Start event with
        /// its corresponding End event.
        /// </summary>
        public string LogSessionID
        {
            get
            {
                return _logSessionId;
            }

            set
            {
                _logSessionId = value;
            }
        }

        /// <summary>
        /// The NetBIOS name of the computer that is using the software.
        /// </summary>
        public string NetBIOSName
        {
            get
            {
                return _netBiosName;
            }

            set
            {
                _netBiosName = value;
            }
        }

        /// <summary>
        /// The name of the person using the software.
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }

            set
            {
                _userName = value;
            }
        }

        #endregion
    }
}
