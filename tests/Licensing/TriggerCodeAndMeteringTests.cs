using System;
using System.Linq;
using System.Xml;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using com.garravan.Client.Metering;
using Xunit;
using static com.garravan.Client.Metering.MeteringLogEntry;

namespace BloodHound.Tests.Licensing
{
	public class TriggerCodeTests
	{
		const int TcSeed = 1234;
		const int DataSeed = 0xA5;

		// The issuing side of a trigger code, which the library lacks: step `code` of the sequence
		// TCode scans, built from the date and random bytes as GenerateUserCode1Value documents them
		// (random bytes in bits 0-7 and 23-30).
		internal static int ActivationCode1(DateTime date, int userCode1, int userCode2, int seed, int code)
		{
			int random = (userCode1 & 0xFF) | (userCode1 >> 23 << 8);
			int b = (random + userCode2 + (seed + 52) * 3) * 2 + random + seed + 52;
			return ((date.Month * 264 + date.Day * 243 + date.Year * 68) * (29 + 2 * code) + b) & int.MaxValue;
		}

		[Fact]
		public void UserCode2IsTheFoldedHashOfTheIdentifiers()
		{
			// SHA-1 of the UTF-8 text, block 0 XOR (block k / 4k) for k = 1..4, sign bit cleared.
			Assert.Equal(399370664, PLUS4Methods.GenerateUserCode2Value("ActivationData"));
			Assert.Equal(197997285, PLUS4Methods.GenerateUserCode2Value("<ActivationData />"));
		}

		[Fact]
		public void TriggerCodeForGeneratedUserCodesValidates()
		{
			// Retried if the UTC date turns over while the user code is made.
			DateTime today;
			int userCode1;
			do
			{
				today = DateTime.UtcNow.Date;
				userCode1 = PLUS4Methods.GenerateUserCode1Value();
			} while (today != DateTime.UtcNow.Date);
			int userCode2 = PLUS4Methods.GenerateUserCode2Value("ActivationData");

			Assert.True(userCode1 >= 0);
			// The first and last code numbers, with two event data values that between them set each
			// of the 14 data bits once.
			foreach (var (number, eventData) in new[] { (1, 0x2ABC), (50, 0x1543) })
			{
				Assert.True(PLUS4Methods.ValidateTriggerCode(ActivationCode1(today, userCode1, userCode2, TcSeed, number),
					PLUS4Methods.NEncrypt(eventData, DataSeed), userCode1, userCode2, TcSeed, DataSeed, out int code, out int data));
				Assert.Equal(number, code);
				Assert.Equal(eventData, data);
			}

			// Without a second activation code there is no event data.
			Assert.True(PLUS4Methods.ValidateTriggerCode(ActivationCode1(today, userCode1, userCode2, TcSeed, 9),
				0, userCode1, userCode2, TcSeed, DataSeed, out int code9, out int noData));
			Assert.Equal(9, code9);
			Assert.Equal(-1, noData);
		}

		[Fact]
		public void WrongTriggerCodesAreRejected()
		{
			// 2 March 2010, random bytes 0x34 (low) and 0x12 (high).
			var date = new DateTime(2010, 3, 2);
			int userCode1 = 0x34 | 2 << 8 | 30 << 13 | 3 << 19 | 0x12 << 23;
			int userCode2 = 5000;
			int activationCode1 = ActivationCode1(date, userCode1, userCode2, TcSeed, 7);
			int activationCode2 = PLUS4Methods.NEncrypt(100, DataSeed);
			bool Validates(int ac1, int ac2, int uc1, int uc2, int tcSeed, int dataSeed) =>
				PLUS4Methods.ValidateTriggerCode(ac1, ac2, uc1, uc2, tcSeed, dataSeed, out _, out _);

			Assert.True(Validates(activationCode1, activationCode2, userCode1, userCode2, TcSeed, DataSeed));

			// wrong seeds
			Assert.False(Validates(activationCode1, activationCode2, userCode1, userCode2, TcSeed + 1, DataSeed));
			Assert.False(Validates(activationCode1, activationCode2, userCode1, userCode2, TcSeed, DataSeed ^ 0x10));
			// code numbers outside 1..50
			Assert.False(Validates(ActivationCode1(date, userCode1, userCode2, TcSeed, 0), activationCode2, userCode1, userCode2, TcSeed, DataSeed));
			Assert.False(Validates(ActivationCode1(date, userCode1, userCode2, TcSeed, 51), activationCode2, userCode1, userCode2, TcSeed, DataSeed));
			Assert.Equal(-1, PLUS4Methods.NEncrypt(16384, DataSeed));
			// tampered values: activation code 1, a fixed-pattern bit, a must-be-clear bit, the
			// sign bit, and user codes that differ in the random byte or the hash
			Assert.False(Validates(activationCode1 + 1, activationCode2, userCode1, userCode2, TcSeed, DataSeed));
			Assert.False(Validates(activationCode1, activationCode2 ^ 0x1, userCode1, userCode2, TcSeed, DataSeed));
			Assert.False(Validates(activationCode1, activationCode2 | 0x8, userCode1, userCode2, TcSeed, DataSeed));
			Assert.False(Validates(activationCode1, activationCode2 | int.MinValue, userCode1, userCode2, TcSeed, DataSeed));
			Assert.False(Validates(activationCode1, activationCode2, userCode1 ^ 0x01 << 23, userCode2, TcSeed, DataSeed));
			Assert.False(Validates(activationCode1, activationCode2, userCode1, userCode2 + 1, TcSeed, DataSeed));
		}
	}

	public class MeteringLogEntryTests
	{
		static XmlElement[] Elements(MeteringLogEntry entry)
		{
			XmlDocument xml = entry.ToXml();
			Assert.Equal("LogEntry", xml.DocumentElement.Name);
			return xml.DocumentElement.ChildNodes.Cast<XmlElement>().ToArray();
		}

		static string Value(XmlElement[] elements, string name) => elements.SingleOrDefault(e => e.Name == name)?.InnerText;

		[Fact]
		public void ToXmlHoldsWhatTheConstructorWasGiven()
		{
			DateTime before = DateTime.UtcNow.AddSeconds(-1);
			XmlElement[] xml = Elements(new MeteringLogEntry(MeteringLogEntryEvent.end, "closed by user", "Charting"));

			Assert.Equal(new[] { "EnteredDate", "LogSessionID", "Event", "EventData", "NetBIOSName", "DNSName", "UserName", "ApplicationName" },
				xml.Select(e => e.Name));
			DateTime entered = DateTime.ParseExact(Value(xml, "EnteredDate"), "yyyy-MM-ddTHH:mm:ssZ", null,
				System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
			Assert.InRange(entered, before, DateTime.UtcNow);
			Assert.Matches("^\\{[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}\\}$", Value(xml, "LogSessionID"));
			Assert.Equal("end", Value(xml, "Event"));
			Assert.Equal("closed by user", Value(xml, "EventData"));
			Assert.Equal(Environment.MachineName, Value(xml, "NetBIOSName"));
			Assert.NotEmpty(Value(xml, "DNSName"));
			Assert.Equal(Environment.UserName, Value(xml, "UserName"));
			Assert.Equal("Charting", Value(xml, "ApplicationName"));
		}

		[Fact]
		public void UnknownEventAndNoDataAreLeftOut()
		{
			XmlElement[] xml = Elements(new MeteringLogEntry("Charting"));

			Assert.Null(Value(xml, "Event"));
			Assert.Null(Value(xml, "EventData"));
			Assert.Equal("Charting", Value(xml, "ApplicationName"));
		}

		[Fact]
		public void EntryReadFromXmlWritesTheSameXml()
		{
			const string logEntry = "<LogEntry><EnteredDate>2010-03-02T12:30:00Z</EnteredDate>"
				+ "<LogSessionID>{0b5e7d3c-1f2a-4b6c-8d9e-0a1b2c3d4e5f}</LogSessionID><Event>start</Event>"
				+ "<EventData>opened</EventData><NetBIOSName>DESK7</NetBIOSName><DNSName>desk7.example.org</DNSName>"
				+ "<UserName>ann</UserName><ApplicationName>Charting</ApplicationName></LogEntry>";
			var xml = new XmlDocument();
			xml.LoadXml(logEntry);

			Assert.Equal(logEntry, new MeteringLogEntry(xml.DocumentElement).ToXml().OuterXml);
		}
	}
}
