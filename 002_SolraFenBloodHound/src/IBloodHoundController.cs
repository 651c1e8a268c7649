namespace SolraFen.BloodHound
{
	/// <summary>
	/// What a view needs of the controller it is attached to.
	/// </summary>
	public interface IBloodHoundController
	{
		void AttachView(IBloodHoundView view);
	}
}
