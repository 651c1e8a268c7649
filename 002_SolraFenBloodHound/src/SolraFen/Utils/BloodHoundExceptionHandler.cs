/*
 * Gathers diagnostic data into an exception's Data dictionary before an error report and can then
 * repair template integrity issues. HandleException adds assembly version details, an XML copy of
 * the template and the text of each logic template. Failures while gathering are caught and
 * recorded as text entries rather than stopping the handler. It then asks
 * ErrorReport.AskUserReportError whether to go on. For integrity exceptions it runs each issue's
 * Repair while holding a lock on the template, and returns whether every repair succeeded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using NinjaTrader.Cbi;
using SolraFen.BloodHound;

namespace SolraFen.Utils
{	
	[CLSCompliant(false)]
	public static class BloodHoundExceptionHandler
	{
		/// <summary>
		/// Try to save report file to get user feedback.
		/// </summary>
		/// <param name="ex">Exception being handled</param>
		/// <param name="template">Template to include in report, may be null</param>
		/// <param name="ownerWindow">Owner window of the dialog if shown.</param>
		/// <param name="bSilent">True if the method should take action without prompting the user.</param>
		/// <returns>True if a repair was made and succeeded.</returns>
		public static bool HandleException(Exception ex, BloodHoundTemplate template, IWin32Window ownerWindow, bool bSilent = true)
		{
			// Stays null unless the integrity exception has at least one issue, which leaves
			// bIsRepairable false.
			Func<IIntegrityIssue, bool> predicate = null;
			try {
				Assembly asm = Assembly.GetAssembly(typeof(BloodHoundTemplate));
				string sVersion = asm.GetName().Version.ToString();
				string sFileVersion = FileVersionInfo.GetVersionInfo(asm.Location).FileVersion;
				string sProductVersion = FileVersionInfo.GetVersionInfo(asm.Location).ProductVersion;
				string sMachineId = License.MachineId;
				string sLicense = String.Empty;

				ex.Data.Add("Assembly Version", sVersion);
				ex.Data.Add("File Version", sFileVersion);
				ex.Data.Add("Product Version", sProductVersion);
				ex.Data.Add("Machine ID", sMachineId);
				ex.Data.Add("License", sLicense);
			} catch(Exception eVers) {ex.Data.Add("Version Information", String.Format("Failed: {0}", eVers));}
			
			try {
				if(template != null) {
				// Add last good XML version:
				using(MemoryStream msSaveData = new MemoryStream()) {
					// UTF-8 without a byte order mark, so the attachment bytes begin directly with
					// the XML text.
					XmlWriterSettings oUtf8NoBomSettings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
					// Disposing the writer before ToArray flushes its buffered output into the
					// memory stream.
					using(XmlWriter xmlStream = XmlWriter.Create(msSaveData, oUtf8NoBomSettings)) {
						template.SaveToXmlWriter(xmlStream);
					}
					// The attachment is keyed by the templates file name without its directory.
					string sFileName = Path.GetFileName(template.TemplatesFile);
					ex.Data.Add(sFileName, new ErrorReportFileAttachment(msSaveData.ToArray(), sFileName));
				}}
			} catch(Exception eFileData) {ex.Data.Add("File Data", String.Format("Failed: {0}", eFileData));}
			
			if(template != null && template.HasLogicTemplates) {
			foreach(LogicTemplate lt in template.LogicTemplates) {
				StringBuilder sbText = new StringBuilder();
				if(!String.IsNullOrEmpty(lt.Description)) {
					sbText.AppendLine("Description");
					sbText.AppendLine(lt.Description);
				}
				try {
					// If this throws, the description already in sbText is kept and the failure
					// text is appended, so the entry is still added under the same key.
					sbText.Append(lt.TemplateContentsToString(template));
					ex.Data.Add("Logic Template: " + lt.Name, sbText.ToString());
				} catch(Exception e) {
					sbText.AppendFormat("Failed to print: {0}", e);
					ex.Data.Add("Logic Template: " + lt.Name, sbText.ToString());
				}
			}}
			
			bool bIsRepairable = false;
			if(ex is BloodHoundTemplateIntegrityException) {
				BloodHoundTemplateIntegrityException exIssue = (BloodHoundTemplateIntegrityException)ex;
				if(exIssue.Issues != null && exIssue.Issues.Count > 0 && predicate == null)
					predicate = (x => x.IsRepairable(bSilent) );
				// IsRepairable receives bSilent, so whether an issue counts as repairable can
				// depend on whether prompting is allowed.
				bIsRepairable = predicate != null && exIssue.Issues.Any(predicate);
			}
			
			// Repair runs only when the user agrees and the exception is an integrity exception;
			// every other path returns false.
			if(ErrorReport.AskUserReportError(ex, bIsRepairable) && ex is BloodHoundTemplateIntegrityException) {
				
				BloodHoundTemplateIntegrityException exIntegrity = (BloodHoundTemplateIntegrityException)ex;
				
				// Holding the template's lock keeps other code that locks the same template out
				// while repairs change it.
				lock(template) {
				StringBuilder sbResult = new StringBuilder();
				bool bSucceeded = true;
				foreach(IIntegrityIssue iss in exIntegrity.Issues) {
					// &= does not short-circuit, so each issue's Repair is still attempted after a
					// failure. For example, results true, false, true give false.
					bSucceeded &= iss.Repair(ownerWindow, bSilent, template);
					sbResult.AppendLine(iss.Message);
				}
				// The success message appears only when not silent, but the failure message
				// appears even in silent mode.
				if(bSucceeded && bSilent == false)
					MessageBox.Show(ownerWindow, "The repair was successful:\r\n" + sbResult.ToString(), "Repair Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
				else if(!bSucceeded)
					MessageBox.Show(ownerWindow, "The repair was unsuccessful.", "Repair Results", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				
				return bSucceeded;
				
				} // lock(template) {
				
			} else
				return false;
		}
	}
}
