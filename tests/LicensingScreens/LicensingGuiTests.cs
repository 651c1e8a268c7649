using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml;
using BloodHound.Tests.Licensing;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using com.garravan.Client.Encryption;
using com.garravan.Client.Gui;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using Xunit;

namespace BloodHound.Tests.LicensingScreens
{
	// The licensing screens as a program uses them: a LicensingGui set up with the program's licence,
	// its dialogs shown through ShowDialog and driven from their own message loop, as a user would.
	[Collection("licence server")]
	public class LicensingGuiTests : IDisposable
	{
		enum Step { Status, TriggerCode, Request, Response, Processing, Failed, Successful }

		readonly string _dir = Path.Combine(Path.GetTempPath(), "gui-" + Guid.NewGuid().ToString("N"));
		readonly AuthorEncryptionKey _key = TestLicense.NewKey();
		readonly TestLicense _licence;
		readonly LicensingGui _gui;
		readonly List<LicenseManagementActionCompleteEventArgs> _completed = new List<LicenseManagementActionCompleteEventArgs>();

		public LicensingGuiTests()
		{
			Directory.CreateDirectory(_dir);
			_licence = new TestLicense(_key);
			_gui = new LicensingGui
			{
				ApplicationLicense = _licence,
				LicenseManagementActionsAllowed = 0x7f,
				TriggerCodeSeed = 1234,
				RegKey2Seed = 0xA5,
				XmlActivationServiceUri = new Uri("http://127.0.0.1:" + LicenseServerFixture.Port + "/solo/webservices/XmlActivationService.asmx"),
			};
			_gui.LicenseStatusEntries.Add(new LicenseStatusEntry(LicenseStatusIcon.Warning, "Licence", "Not activated"));
			_gui.LicenseManagementActionComplete += (sender, e) => _completed.Add(e);
		}

		public void Dispose() => Directory.Delete(_dir, true);

		static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

		static Step StepOf(Form wizard) => (Step)Find<TabControl>(wizard, "mainTabControl").SelectedIndex;

		static void Next(Form wizard) => Find<Button>(wizard, "mainNextButton").PerformClick();

		// Shows the dialog and plays the steps on the window on top, from the dialog's own message
		// loop: each step waits until it returns true. The window left open at the end is closed.
		DialogResult Play(LicensingGuiDialog dialog, params Func<Form, bool>[] steps)
		{
			int done = 0;
			Exception failure = null;
			var clock = Stopwatch.StartNew();
			var timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				if (top == null)
					return;
				try
				{
					if (done < steps.Length && steps[done](top))
						done++;
				}
				catch (Exception exception)
				{
					failure = exception;
				}
				if (done == steps.Length || failure != null || clock.Elapsed > TimeSpan.FromSeconds(30))
				{
					timer.Stop();
					top.Close();
				}
			};
			timer.Start();
			var result = _gui.ShowDialog(dialog, null, FormStartPosition.CenterScreen);
			timer.Dispose();
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
			Assert.Equal(steps.Length, done);
			return result;
		}

		[Fact]
		public void WizardOpensOnTheStatusStepWithTheLicencesStatus()
		{
			_licence.LicenseID = 42;
			Play(LicensingGuiDialog.LicenseManagement, wizard =>
			{
				Assert.Equal(Step.Status, StepOf(wizard));
				var item = Find<ListView>(wizard, "statusListView").Items.Cast<ListViewItem>().Single();
				Assert.Equal(new[] { "Licence", "Not activated" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
				Assert.Equal("42", Find<TextBox>(wizard, "actionLicenseIDTextBox").Text);
				Assert.True(Find<RadioButton>(wizard, "actionActivateRadioButton").Checked);
				return true;
			});
		}

		[Fact]
		public void OnlineActivationEndsInTheServersRefusalAndAnEmptyLicenceIdIsRefused()
		{
			string refusal = null;
			Play(LicensingGuiDialog.LicenseManagement,
				wizard =>
				{
					Find<RadioButton>(wizard, "actionThisComputerRadioButton").Checked = true;
					Next(wizard);
					Assert.False(Find<Button>(wizard, "mainNextButton").Enabled);
					Assert.Equal(Step.Status, StepOf(wizard));
					Find<TextBox>(wizard, "actionLicenseIDTextBox").Text = "42";
					Find<TextBox>(wizard, "actionPasswordTextBox").Text = "secret";
					Next(wizard);
					return true;
				},
				wizard =>
				{
					if (StepOf(wizard) != Step.Failed)
						return false;
					refusal = Find<TextBox>(wizard, "requestErrorTextBox").Text;
					return true;
				});

			Assert.Contains("refuses", refusal);
			Assert.Equal(LicenseError.ERROR_WEBSERVICE_CALL_FAILED, _completed.Single().LastError.ErrorNumber);
		}

		// The licence server's part of a manual activation: the licence file, signed with the server
		// key, in a response encrypted for the client and signed with the server key.
		string ActivationResponse()
		{
			var issued = new TestLicense(_key) { LicenseID = 42, InstallationID = "INST-7" };
			string written = "";
			Assert.True(issued.GetWritableLicenseFile(ref written));
			var plain = new XmlRsaDecryption(_key, written) { VerifyWithBothKeys = true };
			Assert.True(plain.Process());
			var signature = plain.OutputDocument.DocumentElement["Signature", "http://www.w3.org/2000/09/xmldsig#"];
			plain.OutputDocument.DocumentElement.RemoveChild(signature);
			var licenceFile = new XmlRsaEncryption(_key, plain.OutputDocument.OuterXml)
				{ EncryptionOptions = XmlRsaEncryptionOptions.UseClientKey, SignatureOptions = XmlRsaSignatureOptions.DecryptionDefault };
			Assert.True(licenceFile.Process());
			var response = new XmlRsaEncryption(_key, "<ActivateInstallationLicenseFile><PrivateData><ResultCode>0</ResultCode><SessionCode>"
				+ _licence.CurrentSessionCode + "</SessionCode><InstallationID>INST-7</InstallationID><License>" + licenceFile.OutputDocumentString
				+ "</License></PrivateData></ActivateInstallationLicenseFile>")
				{ EncryptionOptions = XmlRsaEncryptionOptions.UseClientKey, SignatureOptions = XmlRsaSignatureOptions.DecryptionDefault };
			Assert.True(response.Process(), response.LastError.ToString());
			return response.OutputDocumentString;
		}

		[Fact]
		public void ManualActivationSavesTheRequestAndProcessesTheResponseFile()
		{
			var requestFile = Path.Combine(_dir, "Request.html");
			var responseFile = Path.Combine(_dir, "response.xml");
			Play(LicensingGuiDialog.LicenseManagement,
				wizard =>
				{
					Find<RadioButton>(wizard, "actionAnotherComputerRadioButton").Checked = true;
					Find<TextBox>(wizard, "actionLicenseIDTextBox").Text = "42";
					Find<TextBox>(wizard, "actionPasswordTextBox").Text = "secret";
					Next(wizard);
					return true;
				},
				wizard =>
				{
					Assert.Equal(Step.Request, StepOf(wizard));
					Find<TextBox>(wizard, "requestFileTextBox").Text = requestFile;
					Next(wizard);
					return true;
				},
				wizard =>
				{
					Assert.Equal(Step.Response, StepOf(wizard));
					Assert.Contains("<form", File.ReadAllText(requestFile));
					File.WriteAllText(responseFile, ActivationResponse());
					Find<RadioButton>(wizard, "responseFileRadioButton").Checked = true;
					Find<TextBox>(wizard, "responseFileTextBox").Text = responseFile;
					Next(wizard);
					return true;
				},
				wizard => StepOf(wizard) == Step.Successful || (StepOf(wizard) == Step.Failed ? throw new Exception(Find<TextBox>(wizard, "requestErrorTextBox").Text) : false));

			var completed = _completed.Single();
			Assert.Equal(LicenseManagementActionTypes.ManualActivation, completed.ActionType);
			Assert.Contains("EncryptedData", completed.NewLicenseContent);
			Assert.Equal("INST-7", _licence.InstallationID);
			Assert.Equal(42, _licence.LicenseID);
		}

		[Fact]
		public void ClosingOnTheResponseStepSavesTheActionAndReopeningResumesIt()
		{
			string saved = null;
			_gui.ManualActionSaveRequested += (sender, e) => saved = e.Contents;
			Play(LicensingGuiDialog.LicenseManagement,
				wizard =>
				{
					Find<RadioButton>(wizard, "actionAnotherComputerRadioButton").Checked = true;
					Find<TextBox>(wizard, "actionLicenseIDTextBox").Text = "42";
					Find<TextBox>(wizard, "actionPasswordTextBox").Text = "secret";
					Next(wizard);
					return true;
				},
				wizard =>
				{
					Find<RadioButton>(wizard, "requestCopyRadioButton").Checked = true;
					Next(wizard);
					return true;
				},
				wizard => StepOf(wizard) == Step.Response);
			Assert.Contains("<LicenseID>42</LicenseID>", saved);

			_gui.ManualActionLoadRequested += (sender, e) => e.Contents = saved;
			Play(LicensingGuiDialog.LicenseManagement, wizard => StepOf(wizard) == Step.Response);
		}

		[Fact]
		public void TriggerCodeIsValidatedAndAWrongOneRejected()
		{
			foreach (var offset in new[] { 0, 1 })
			{
				_completed.Clear();
				Play(LicensingGuiDialog.LicenseManagement,
					wizard =>
					{
						Find<RadioButton>(wizard, "actionTriggerCodeRadioButton").Checked = true;
						Next(wizard);
						return true;
					},
					wizard =>
					{
						Assert.Equal(Step.TriggerCode, StepOf(wizard));
						int userCode1 = int.Parse(Find<TextBox>(wizard, "triggerCodeUserCode1TextBox").Text);
						int userCode2 = int.Parse(Find<TextBox>(wizard, "triggerCodeUserCode2TextBox").Text);
						int code = TriggerCodeTests.ActivationCode1(DateTime.UtcNow.Date, userCode1, userCode2, _gui.TriggerCodeSeed, 9) + offset;
						Find<TextBox>(wizard, "triggerCodeActivationCode1TextBox").Text = code.ToString();
						Find<TextBox>(wizard, "triggerCodeActivationCode2TextBox").Text = PLUS4Methods.NEncrypt(77, _gui.RegKey2Seed).ToString();
						Next(wizard);
						return true;
					},
					wizard => StepOf(wizard) == (offset == 0 ? Step.Successful : Step.Failed));

				var completed = _completed.Single();
				Assert.Equal(LicenseManagementActionTypes.ManualTriggerCode, completed.ActionType);
				if (offset == 0)
				{
					Assert.Equal(9, completed.TriggerCodeNumber);
					Assert.Equal(77, completed.TriggerCodeEventData);
				}
			}
		}

		[Fact]
		public void SplashShowsForItsMinimumTimeAndClosesAfterItsWork()
		{
			var events = new List<string>();
			_gui.SplashMinimumDuration = 400;
			_gui.SplashDoWork += (sender, e) => events.Add("work");
			_gui.SplashWorkCompleteEvent += (sender, e) => events.Add("complete");

			var clock = Stopwatch.StartNew();
			_gui.ShowDialog(LicensingGuiDialog.SplashScreen);

			Assert.True(clock.ElapsedMilliseconds >= 400);
			Assert.Equal(new[] { "work", "complete" }, events);
			Assert.Empty(Application.OpenForms.Cast<Form>());
		}

		[Fact]
		public void ProxyDialogReturnsTheTypedCredentials()
		{
			System.Net.NetworkCredential credentials = null;
			var result = Play(LicensingGuiDialog.ProxyCredentials, dialog =>
			{
				Find<TextBox>(dialog, "userNameTextBox").Text = "ada";
				Find<TextBox>(dialog, "passwordTextBox").Text = "secret";
				Find<TextBox>(dialog, "domainTextBox").Text = "office";
				credentials = (System.Net.NetworkCredential)dialog.GetType().GetMethod("GetCredentials", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null);
				Find<Button>(dialog, "okButton").PerformClick();
				return true;
			});

			Assert.Equal(DialogResult.OK, result);
			Assert.Equal(("ada", "secret", "office"), (credentials.UserName, credentials.Password, credentials.Domain));
		}
	}
}
