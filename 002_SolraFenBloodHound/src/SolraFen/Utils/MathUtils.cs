using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace SolraFen.Utils
{
    /// <summary>
    /// Numeric helpers.
    /// </summary>
    public static class MathUtils
    {
        private static readonly object _lock = new object();
        private static readonly HashSet<int> _issuedIDs = new HashSet<int>();
        private static readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();

        /// <summary>
        /// Returns a positive ID that this process has not returned before. IDs are random, so
        /// IDs made by other processes (saved in files) are unlikely to collide with it.
        /// </summary>
        public static int GenerateUniqueID()
        {
            byte[] buffer = new byte[4];
            lock (_lock)
            {
                while (true)
                {
                    _random.GetBytes(buffer);
                    int iID = BitConverter.ToInt32(buffer, 0) & int.MaxValue;
                    // 0 and -1 read as "no ID" in places, so IDs start at 1.
                    if (iID != 0 && _issuedIDs.Add(iID))
                        return iID;
                }
            }
        }
    }
}
