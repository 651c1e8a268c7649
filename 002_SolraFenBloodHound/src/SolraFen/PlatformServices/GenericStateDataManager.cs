using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Keeps state data per key in memory. Keys are compared by identity, so each node, solver
    /// or logic template has its own data even when two of them compare equal. Data that is
    /// IDisposable is disposed when it is replaced or removed.
    /// </summary>
    public class GenericStateDataManager<T> : IStateDataManager<T>
    {
        private readonly Dictionary<object, T> _dicStateData = new Dictionary<object, T>(new IdentityComparer());
        private readonly object _lock = new object();

        public GenericStateDataManager()
        {
        }

        public T GetStateData(object key, IIndicatorServices context, IStateDataCreator<T> creator)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            lock (_lock)
            {
                T data;
                if (_dicStateData.TryGetValue(key, out data))
                    return data;
                if (creator == null)
                    return default(T);
                data = creator.CreateStateData(context);
                _dicStateData[key] = data;
                return data;
            }
        }

        public void RegisterStateData(object key, IIndicatorServices context, IStateDataCreator<T> creator)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            if (creator == null)
                throw new ArgumentNullException("creator");
            // The new data is made before the old is dropped, so a creator that fails leaves the
            // old data in place.
            T data = creator.CreateStateData(context);
            T old;
            bool bHadOld;
            lock (_lock)
            {
                bHadOld = _dicStateData.TryGetValue(key, out old);
                _dicStateData[key] = data;
            }
            if (bHadOld && !ReferenceEquals(old, data))
                DisposeData(old);
        }

        public void RemoveStateData(object key)
        {
            if (key == null)
                return;
            T old;
            bool bHadOld;
            lock (_lock)
            {
                bHadOld = _dicStateData.TryGetValue(key, out old);
                if (bHadOld)
                    _dicStateData.Remove(key);
            }
            if (bHadOld)
                DisposeData(old);
        }

        private static void DisposeData(T data)
        {
            IDisposable disposable = data as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        /// <summary>
        /// Compares keys by reference, whatever Equals they define.
        /// </summary>
        private class IdentityComparer : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            int IEqualityComparer<object>.GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
