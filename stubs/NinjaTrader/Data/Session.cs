// Stand-in for the trading platform's trading session template (not the platform itself): two known sessions and whether a bar time is in them.
using System;
using System.Collections.Generic;

namespace NinjaTrader.Data
{
    /// <summary>A trading session template: "Default 24/7" or "US Equities RTH".</summary>
    public class Session
    {
        private const string Default247Name = "Default 24/7";
        private const string UsEquitiesRthName = "US Equities RTH";

        private static readonly TimeSpan RthOpen = new TimeSpan(9, 30, 0);
        private static readonly TimeSpan RthClose = new TimeSpan(16, 0, 0);

        private static readonly Session[] Known =
        {
            new Session(Default247Name, false),
            new Session(UsEquitiesRthName, true)
        };

        private readonly string _templateName;
        private readonly bool _regularHoursOnly;

        private Session(string templateName, bool regularHoursOnly)
        {
            _templateName = templateName;
            _regularHoursOnly = regularHoursOnly;
        }

        /// <summary>The name of the default session template.</summary>
        public static string SystemDefault
        {
            get { return Default247Name; }
        }

        /// <summary>The known session named <paramref name="templateName"/> (case ignored), or null.</summary>
        public static Session String2Session(string templateName)
        {
            if (templateName == null)
            {
                return null;
            }
            string name = templateName.Trim();
            foreach (Session session in Known)
            {
                if (string.Equals(session._templateName, name, StringComparison.OrdinalIgnoreCase))
                {
                    return session;
                }
            }
            return null;
        }

        /// <summary>The names of the known session templates, in display order.</summary>
        internal static IList<string> TemplateNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (Session session in Known)
                {
                    names.Add(session._templateName);
                }
                return names.AsReadOnly();
            }
        }

        /// <summary>The session template's name.</summary>
        public string TemplateName
        {
            get { return _templateName; }
        }

        /// <summary>
        /// Whether a bar ending at <paramref name="time"/> (exchange time) is in the session.
        /// US Equities RTH: Monday to Friday, after 09:30 up to and including 16:00.
        /// </summary>
        public bool InSession(DateTime time, Period period, bool realtime)
        {
            if (!_regularHoursOnly)
            {
                return true;
            }
            if (time.DayOfWeek == DayOfWeek.Saturday || time.DayOfWeek == DayOfWeek.Sunday)
            {
                return false;
            }
            TimeSpan timeOfDay = time.TimeOfDay;
            return timeOfDay > RthOpen && timeOfDay <= RthClose;
        }

        /// <summary>The template name.</summary>
        public override string ToString()
        {
            return _templateName;
        }
    }
}
