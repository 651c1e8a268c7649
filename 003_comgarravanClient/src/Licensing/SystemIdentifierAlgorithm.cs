using System;
using System.Collections.Generic;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// A way of reading identifiers of this system, used to bind a licence to it.
    /// </summary>
    public abstract class SystemIdentifierAlgorithm
    {
        protected const String thisAlgorithmId = "";

        private String algorithmId;

        protected SystemIdentifierAlgorithm(String algorithmId)
        {
            this.algorithmId = algorithmId;
        }

        /// <summary>
        /// Reads the identifiers of this system.
        /// </summary>
        public abstract List<SystemIdentifier> GetIdentifiers();
    }
}
