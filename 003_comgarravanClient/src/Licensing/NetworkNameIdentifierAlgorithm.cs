/*
 * Produces a single system identifier from the network path given at construction, registered with
 * the base class under the algorithm id "NetworkName".
 */
using System;
using System.Collections.Generic;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Defines a NetworkNameIdentifierAlgorithm instance.
    /// </summary>
    public class NetworkNameIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        protected new const String thisAlgorithmId = "NetworkName";

        private String networkPath;

        public NetworkNameIdentifierAlgorithm(String networkPath) : base(thisAlgorithmId)
        {
            this.networkPath = networkPath;
        }

        public override List<SystemIdentifier> GetIdentifiers()
        {
            List<SystemIdentifier> list = new List<SystemIdentifier>();

            // The name is fixed and uses no counter, so every call returns a new one-item list
            // with the same name and path.
            list.Add(new NetworkNameIdentifier("NetworkNameIdentifier1", networkPath));

            return list;
        }
    }
}
