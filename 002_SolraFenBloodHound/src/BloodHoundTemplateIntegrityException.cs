/*
 * Bundles a list of integrity issues into one exception whose message joins every issue's Message
 * with CRLF line breaks, one issue per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SolraFen.BloodHound
{
	#region Exceptions
	class BloodHoundTemplateIntegrityException : Exception
	{
		readonly List<IIntegrityIssue> _Issues;
		internal List<IIntegrityIssue> Issues
		{
			get { return _Issues; }
		}
		/// <summary>
		/// An empty list gives an empty message; a null list makes Select throw before the base
		/// constructor runs.
		/// </summary>
		internal BloodHoundTemplateIntegrityException(List<IIntegrityIssue> issues)
			: base(string.Join("\r\n", issues.Select(x => x.Message).ToArray()))
		{
			this._Issues = issues;
		}
	}
	#endregion
}
