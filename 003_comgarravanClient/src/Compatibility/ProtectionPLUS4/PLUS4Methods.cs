/*
 * Builds the two user codes a client shows and checks the activation codes returned for them. User
 * code 1 packs today's UTC date with 16 random bits, and user code 2 is a non-negative hash of
 * identifier text. TCode reads the date and random fields back out of user code 1 and searches 50
 * candidate values for activation code 1. NEncrypt and NDecrypt hide or recover a 14-bit value and
 * an 8-bit seed inside a fixed 32-bit pattern. ValidateTriggerCode combines TCode and NDecrypt
 * into one pass/fail result, and every method is static with no shared state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using com.garravan.Client.Licensing;

namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
    public static class PLUS4Methods
    {
        #region PLUS4 Methods
        public static int GenerateUserCode1Value()
        {
            int userCode1Value = 0;
            // Only the date part of the UTC time is used, so codes made on the same UTC day share
            // their date fields.
            DateTime now = DateTime.UtcNow.Date;

            // month
            userCode1Value = now.Month << 19;

            // day
            userCode1Value += now.Day << 8;

            // year
            userCode1Value += (now.Year - 1980) << 13;

            // random value
            Random random = new Random();
            int seed = random.Next();
            // The random low byte fills bits 0-7 and the second byte fills bits 23-30. The date
            // fields sit at bits 8-12, 13-18 and 19-22, so no two fields overlap and the sign bit
            // stays clear; TCode reads the same ranges back.
            userCode1Value += (seed & 255);
            userCode1Value += (((seed & 65280) >> 8) << 23);

            // Example: 15 March 2024 with both random bytes 0 gives 3<<19 + 44<<13 + 15<<8 =
            // 1572864 + 360448 + 3840 = 1937152.
            return userCode1Value;
        }

        public static int GenerateUserCode2Value(String identifiers)
        {
            SHA1Managed sha1 = new SHA1Managed();

            // SHA-1 yields 20 bytes, which are read as five 32-bit words in machine byte order.
            byte[] hashedIdentifiers = sha1.ComputeHash(Encoding.UTF8.GetBytes(identifiers.ToCharArray()));

            int userCode2Value = BitConverter.ToInt32(hashedIdentifiers, 0);

            // The words at byte offsets 4, 8, 12 and 16 are each divided by their offset,
            // truncating toward zero, before being XORed into the first word.
            for (int i = sizeof(int); i < hashedIdentifiers.Length; i += sizeof(int))
            {
                int nextBlock = BitConverter.ToInt32(hashedIdentifiers, i);
                userCode2Value ^= (int)(nextBlock / i);
            }
            // Clearing the sign bit keeps the result in 0..int.MaxValue.
            userCode2Value = userCode2Value & int.MaxValue;

            return userCode2Value;
        }

        public static int GenerateUserCode2Value(List<SystemIdentifier> identifiers)
        {
            // The serialized activation-data XML is hashed, so the same XML text always gives the
            // same code.
            return GenerateUserCode2Value(SystemIdentifier.GenerateActivationDataXml(identifiers).OuterXml);
        }

        public static int NDecrypt(int number, int seed)
        {
            int v = 0;
            int b = 0;

            // Only the low 8 bits of the seed count, matching the eight seed tests in NEncrypt.
            seed &= 0xFF;
            // Ten fixed bit positions must hold exactly the pattern NEncrypt starts from. Any
            // other value, including 0, returns -1.
            if (0x42042021L != (number & 0xC2842429L)) return -1;

            // seed bits
            if ((seed & 0x01) != 0) b |= 0x00100000;
            if ((seed & 0x02) != 0) b |= 0x10000000;
            if ((seed & 0x04) != 0) b |= 0x00000200;
            if ((seed & 0x08) != 0) b |= 0x00000002;
            if ((seed & 0x10) != 0) b |= 0x00000080;
            if ((seed & 0x20) != 0) b |= 0x00001000;
            if ((seed & 0x40) != 0) b |= 0x00200000;
            if ((seed & 0x80) != 0) b |= 0x00010000;

            // The seed's scattered bits must match exactly, so a wrong seed returns -1.
            if (b != (number & 0x10311282)) return -1;

            // data bits
            if ((number & 0x00020000) != 0) v |= 0x0001;
            if ((number & 0x00400000) != 0) v |= 0x0002;
            if ((number & 0x00000010) != 0) v |= 0x0004;
            if ((number & 0x00000004) != 0) v |= 0x0008;
            if ((number & 0x20000000) != 0) v |= 0x0010;
            if ((number & 0x00000100) != 0) v |= 0x0020;
            if ((number & 0x00004000) != 0) v |= 0x0040;
            if ((number & 0x00080000) != 0) v |= 0x0080;
            if ((number & 0x08000000) != 0) v |= 0x0100;
            if ((number & 0x00008000) != 0) v |= 0x0200;
            if ((number & 0x01000000) != 0) v |= 0x0400;
            if ((number & 0x00000040) != 0) v |= 0x0800;
            if ((number & 0x00000800) != 0) v |= 0x1000;
            if ((number & 0x04000000) != 0) v |= 0x2000;

            return v;
        }

        public static int NEncrypt(int number, int seed)
        {
            int v;
            int b = 0;

            // Values wider than 14 bits are rejected with -1.
            if (number > 16383) return -1;

            // Encoding starts from the fixed pattern NDecrypt checks. The fixed, seed and data
            // positions are disjoint and together cover all 32 bits, so decoding with the same
            // seed returns the input.
            v = 0x42042021;

            // seed bits
            if ((seed & 0x01) != 0) b |= 0x00100000;
            if ((seed & 0x02) != 0) b |= 0x10000000;
            if ((seed & 0x04) != 0) b |= 0x00000200;
            if ((seed & 0x08) != 0) b |= 0x00000002;
            if ((seed & 0x10) != 0) b |= 0x00000080;
            if ((seed & 0x20) != 0) b |= 0x00001000;
            if ((seed & 0x40) != 0) b |= 0x00200000;
            if ((seed & 0x80) != 0) b |= 0x00010000;
            v |= b;

            // data bits
            if ((number & 0x00000001) != 0) v |= 0x00020000;
            if ((number & 0x00000002) != 0) v |= 0x00400000;
            if ((number & 0x00000004) != 0) v |= 0x00000010;
            if ((number & 0x00000008) != 0) v |= 0x00000004;
            if ((number & 0x00000010) != 0) v |= 0x20000000;
            if ((number & 0x00000020) != 0) v |= 0x00000100;
            if ((number & 0x00000040) != 0) v |= 0x00004000;
            if ((number & 0x00000080) != 0) v |= 0x00080000;
            if ((number & 0x00000100) != 0) v |= 0x08000000;
            if ((number & 0x00000200) != 0) v |= 0x00008000;
            if ((number & 0x00000400) != 0) v |= 0x01000000;
            if ((number & 0x00000800) != 0) v |= 0x00000040;
            if ((number & 0x00001000) != 0) v |= 0x00000800;
            if ((number & 0x00002000) != 0) v |= 0x04000000;

            return v;
        }

        public static int TCode(int activationCode1, int userCode1, int userCode2, int seed)
        {
            int v;
            int b;
            int month;
            int day;
            int year;
            int i;
            int word2;

            // The seed is offset by 52, and a user code 2 below 1 is raised to 1, before either
            // enters b.
            seed += 52;
            if (userCode2 < 1) userCode2 = 1;

            // 4-bit month
            month = (userCode1 & 0x780000) >> 19;

            // 5-bit day
            day = (userCode1 & 0x1F00) >> 8;

            // 6-bit year
            year = ((userCode1 & 0x7E000) >> 13) + 1980;

            // v rebuilds the 16 random bits: the low byte stays put and bits 23-30 are shifted
            // down to bits 8-15.
            v = userCode1 & 0xFF;
            v += (userCode1 & 0x7F800000) >> 15;

            word2 = month * 264 + day * 243 + year * 68;

            b = (v + userCode2 + (seed * 3)) * 2 + v + seed;

            // The loop tries multipliers 31, 33 and so on up to 129. Int arithmetic wraps in the
            // default unchecked context, and the mask drops the sign bit. The first matching i is
            // returned, and 0 means no match. Example: 15 March 2024 with v 0, userCode2 1 and
            // seed 0 gives word2 142069 and b 366, so i = 1 yields 4404505.
            for (i = 1; i <= 50; i++)
            {
                int result = (word2 * (29 + 2 * i) + b) & 0x7FFFFFFF;

                if (result == activationCode1) return i;
            }

            return 0;
        }


        // routine to validate a pair of trigger codes. on entry:
        //
        // activationCode1 is the first activation code,
        // activationCode2 is the second activation code,
        // userCode1 is the first user code,
        // userCode2 is the second user code,
        // tcSeed is the encrypt seed of the first trigger code,
        // dataSeed is the encrypt seed of the data portion,
        //
        // after all of these values are known, this routine:
        //
        // computes code from TCode, then
        // extracts tcData from NDecrypt
        //
        // if the user-code pair is valid, the following shall
        // result:
        //
        // 1 <= code <= 50
        //      and
        // tcData != -1 (unless activationCode2 is 0)
        //
        public static bool ValidateTriggerCode(int activationCode1, int activationCode2, int userCode1, int userCode2, int tcSeed, int dataSeed, out int code, out int tcData)
        {
            // Both values are computed before the check, so the out parameters are set on every
            // path.
            code = TCode(activationCode1, userCode1, userCode2, tcSeed);
            // A zero activationCode2 has no fixed pattern, so NDecrypt returns -1 for it. It is
            // still accepted, and callers then see tcData equal to -1.
            tcData = NDecrypt(activationCode2, dataSeed);

            // once all attributes are computed, extract the
            // attributes of the trigger code:
            if ((code == 0) || ((-1 == tcData) && (activationCode2 != 0)))
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
