using System;

namespace SolraFen.Utils
{
    /// <summary>
    /// Bit tests and changes on [Flags] enum values.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// True when every bit of <paramref name="flag"/> is set in <paramref name="value"/>.
        /// </summary>
        public static bool Has<T>(this T value, T flag) where T : struct, Enum
        {
            ulong ulFlag = ToBits(flag);
            return (ToBits(value) & ulFlag) == ulFlag;
        }

        /// <summary>
        /// <paramref name="value"/> with the bits of <paramref name="flag"/> set.
        /// </summary>
        public static T Include<T>(this T value, T flag) where T : struct, Enum
        {
            return FromBits<T>(ToBits(value) | ToBits(flag));
        }

        /// <summary>
        /// <paramref name="value"/> with the bits of <paramref name="flag"/> cleared.
        /// </summary>
        public static T Remove<T>(this T value, T flag) where T : struct, Enum
        {
            return FromBits<T>(ToBits(value) & ~ToBits(flag));
        }

        private static ulong ToBits<T>(T value) where T : struct, Enum
        {
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return Convert.ToUInt64(value);
                default:
                    return unchecked((ulong)Convert.ToInt64(value));
            }
        }

        private static T FromBits<T>(ulong ulBits) where T : struct, Enum
        {
            return (T)Enum.ToObject(typeof(T), ulBits);
        }
    }
}
