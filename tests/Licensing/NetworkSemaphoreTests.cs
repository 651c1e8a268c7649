using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.garravan.Client.Licensing;
using com.garravan.Client.Licensing.Network;
using Xunit;

namespace BloodHound.Tests.Licensing
{
	// Holds seats as a program would, in a temporary seat folder that each test makes; several
	// semaphores on one folder stand for several clients.
	public class NetworkSemaphoreTests : IDisposable
	{
		readonly string _dir = Path.Combine(Path.GetTempPath(), "sema-" + Guid.NewGuid().ToString("N"));
		readonly List<NetworkSemaphore> _semaphores = new List<NetworkSemaphore>();

		public NetworkSemaphoreTests() => Directory.CreateDirectory(_dir);

		public void Dispose()
		{
			foreach (var semaphore in _semaphores)
				semaphore.Close();
			Directory.Delete(_dir, true);
		}

		NetworkSemaphore Client(int seatsTotal, bool runCleanupThread = false)
		{
			var semaphore = new NetworkSemaphore(_dir, "test", seatsTotal, false, 0, runCleanupThread) { CleanupThreadInterval = 0 };
			_semaphores.Add(semaphore);
			return semaphore;
		}

		string[] SeatFiles() => Directory.GetFiles(_dir).Select(Path.GetFileName).OrderBy(n => n).ToArray();

		[Fact]
		public void SeatsAreCountedAndAFullFolderRefusesUntilOneCloses()
		{
			NetworkSemaphore a = Client(2), b = Client(2), c = Client(2);

			Assert.True(a.Open());
			Assert.True(b.Open());
			Assert.Equal(new[] { "test000.net", "test001.net" }, SeatFiles());
			Assert.Equal(2, c.SeatsActive);
			Assert.Equal(0, c.SeatsAvailable);

			Assert.False(c.Open());
			Assert.Equal(LicenseError.ActivationErrorCode.NetworkTotalCheckExceeded, c.LastError.ErrorNumber);

			a.Close();
			Assert.Equal(new[] { "test001.net" }, SeatFiles());
			Assert.True(c.Open());
			Assert.Equal("test000.net", c.SemaphoreName);
		}

		[Fact]
		public void CleanupDeletesAStaleSeatButNotAnotherClientsLiveOne()
		{
			var a = Client(3);
			Assert.True(a.Open());
			File.WriteAllText(Path.Combine(_dir, "test001.net"), "");

			var b = Client(3, runCleanupThread: true);
			var cleanedUp = new ManualResetEventSlim();
			b.SearchCompleted += (sender, e) => cleanedUp.Set();
			Assert.True(b.Open());

			Assert.True(cleanedUp.Wait(TimeSpan.FromSeconds(30)));
			Assert.Equal(new[] { "test000.net", "test002.net" }, SeatFiles());
		}
	}
}
