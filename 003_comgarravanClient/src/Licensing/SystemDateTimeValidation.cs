using System;
using System.Collections.Generic;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// A <see cref="com.garravan.Client.Licensing.SystemValidation">specialized validator</see> that will check the 
    /// system time that the user has input against the actual time on the Internet
    /// </summary>
    public class SystemDateTimeValidation : SystemValidation
    {
        #region Private Member Variables

        /// <summary>
        /// A collection of <see cref="com.garravan.Client.Utils.SimpleNetworkTime"/> objects used to check 
        /// the time against
        /// </summary>
        private List<SimpleNetworkTime> timeServerChecks;

        /// <summary>
        /// Flag indicating whether or not the time day is required to be correct
        /// </summary>
        private bool validationRequired = true;

        /// <summary>
        /// Specifies the allowed variation from UTC time in minutes in order for the local time to be considered valid
        /// </summary>
        private double allowedVariation = 5;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.  Validation will be required.
        /// </summary>
        public SystemDateTimeValidation()
        {
            this.timeServerChecks = new List<SimpleNetworkTime>();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="validationRequired">Flag indicating whether or not the system date must be valid for validation to succeed</param>
        public SystemDateTimeValidation(bool validationRequired)
        {
            this.timeServerChecks = new List<SimpleNetworkTime>();
            this.validationRequired = validationRequired;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="validationRequired">Flag indicating whether or not the system date must be valid for validation to succeed</param>
        /// <param name="allowedVariation">Specifies the allowed variation from UTC time in minutes in order for the local time to be considered valid</param>
        public SystemDateTimeValidation(bool validationRequired, double allowedVariation)
        {
            this.timeServerChecks = new List<SimpleNetworkTime>();
            this.validationRequired = validationRequired;
            this.allowedVariation = allowedVariation;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds an entry into the collection of checks that the <see cref="SystemDateTimeValidation">validator</see> will make
        /// in order to validate the user's date and time on their system
        /// </summary>
        public void AddTimeServerCheck(string host)
        {
            SimpleNetworkTime timeCheck = new SimpleNetworkTime();
            timeCheck.Host = host;
            timeServerChecks.Add(timeCheck);
        }

        /// <summary>
        /// Adds an entry into the collection of checks that the <see cref="SystemDateTimeValidation">validator</see> will make
        /// in order to validate the user's date and time on their system
        /// </summary>
        public void AddTimeServerCheck(string host, int port)
        {
            SimpleNetworkTime timeCheck = new SimpleNetworkTime();
            timeCheck.Host = host;
            timeCheck.Port = port;
            timeServerChecks.Add(timeCheck);
        }

        /// <summary>
        /// Adds an entry into the collection of checks that the <see cref="SystemDateTimeValidation">validator</see> will make
        /// in order to validate the user's date and time on their system
        /// </summary>
        public void AddTimeServerCheck(string host, int port, int sendTimeout, int receiveTimeout)
        {
            SimpleNetworkTime timeCheck = new SimpleNetworkTime();
            timeCheck.Host = host;
            timeCheck.Port = port;
            timeCheck.SendTimeout = sendTimeout;
            timeCheck.ReceiveTimeout = receiveTimeout;
            timeServerChecks.Add(timeCheck);
        }

        /// <summary>
        /// Main method for the validator, must be implemented by all child classes
        /// </summary>
        /// <returns>A <see cref="System.Boolean">Boolean</see> value indicating 
        /// success or failure of the validation</returns>
        public override bool Validate()
        {
            // The error starts as success, so a pass leaves no stale error from a previous run.
            licenseError = new LicenseError(LicenseErrorEnum.LIC_SUCCESS);

            // With no servers there is nothing to compare against, so the outcome depends only on
            // validationRequired.
            if (timeServerChecks.Count < 1)
            {
                if (validationRequired)
                {
                    licenseError = new LicenseError
                    (
                        LicenseErrorEnum.LIC_REQ_SYSTEM_DATE_EXPIRED,
                        new Exception("No time servers were provided for system time verification!")
                    );
                    return false;
                }
                else
                    return true;
            }
            else
            {
                bool foundNoneExpired = true;

                // Every server is queried, and each one overwrites foundNoneExpired, so the last
                // server in the list decides the result. An earlier mismatch can be masked by a
                // later match, although licenseError still keeps that earlier error.
                foreach (SimpleNetworkTime timeCheck in timeServerChecks)
                {
                    try
                    {
                        DateTime networkTime = timeCheck.GetNetworkTime();
                        // The comparison uses UtcNow because the network time is UTC. A positive
                        // value means the local clock is ahead.
                        TimeSpan networkTimeVariation = DateTime.UtcNow.Subtract(networkTime);

                        // The bounds are inclusive. For example, with the default of 5, a skew of
                        // -5.0 to +5.0 minutes passes.
                        if (networkTimeVariation.TotalMinutes >= allowedVariation * -1 && networkTimeVariation.TotalMinutes <= allowedVariation)
                            foundNoneExpired = true;
                        else
                        {
                            licenseError = new LicenseError(LicenseErrorEnum.LIC_REQ_SYSTEM_DATE_INVALID);
                            foundNoneExpired = false;
                        }
                    }
                    catch (Exception e)
                    {
                        licenseError = new LicenseError(LicenseErrorEnum.LIC_REQ_SYSTEM_DATE_EXPIRED, e);
                        // An unreachable server fails the check only when validation is required;
                        // otherwise it counts as a pass, but the error is still recorded.
                        foundNoneExpired = !validationRequired;
                    }
                }

                return foundNoneExpired;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the allowed time variation in minutes to go back and forth from UTC time
        /// </summary>
        public double AllowedVariation
        {
            get
            {
                return allowedVariation;
            }
            set
            {
                allowedVariation = value;
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether or not the system date is required to be correct
        /// in order for the <see cref="SystemDateTimeValidation">validator</see> to pass.
        /// </summary>
        public bool ValidationRequired
        {
            get
            {
                return validationRequired;
            }
            set
            {
                validationRequired = value;
            }
        }

        #endregion
    }
}
