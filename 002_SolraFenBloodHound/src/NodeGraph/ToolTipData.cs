/*
 * Title, description and icon for a node's tooltip. Title and description are empty unless the
 * constructor sets them.
 */
namespace SolraFen.BloodHound.NodeGraph
{
	using System.Windows.Forms;

	public class ToolTipData
	{
		// Fields
		public string Description = string.Empty;
		public ToolTipIcon Icon;
		public string Title = string.Empty;

		// Methods
		public ToolTipData(string title, string description, ToolTipIcon icon = ToolTipIcon.None)
		{
			this.Title = title;
			this.Description = description;
			// The icon defaults to None; logic nodes pass Error for evaluation exceptions.
			this.Icon = icon;
		}
	}
}
