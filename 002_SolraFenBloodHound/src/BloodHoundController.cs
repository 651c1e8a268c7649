/*
 * Stores the given template in a read-only field; AttachView accepts a view and does no work with
 * it.
 */
namespace SolraFen.BloodHound
{
	public class BloodHoundController : IBloodHoundController
	{
		readonly BloodHoundTemplate _Template;
		public BloodHoundController(BloodHoundTemplate template)
		{
			_Template = template;
		}
		public void AttachView(IBloodHoundView view)
		{
		}
	}
}
