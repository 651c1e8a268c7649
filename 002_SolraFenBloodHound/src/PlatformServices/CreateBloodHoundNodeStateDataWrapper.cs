/*
 * Builds a BloodHoundNodeStateData from an indicator services context. The context must offer an
 * output data creator, which makes the long and short data series. When CreateBoolSeries is set it
 * also makes the boolean signal series. An optional inner creator supplies the Data object.
 */
using SolraFen.PlatformServices;

namespace SolraFen.BloodHound.PlatformServices
{
	public class CreateBloodHoundNodeStateDataWrapper : IStateDataCreator<BloodHoundNodeStateData>
	{
		bool _bCreateBoolSeries = false;
		IStateDataCreator<object> _internalStateData = null;

		public CreateBloodHoundNodeStateDataWrapper(bool bCreateBoolSeries=false, IStateDataCreator<object> internalStateData = null)
		{
			CreateBoolSeries = bCreateBoolSeries;
			InternalStateData = internalStateData;
		}

		#region IStateDataCreator<BloodHoundNodeStateData> Members

		public BloodHoundNodeStateData CreateStateData(SolraFen.PlatformServices.IIndicatorServices context)
		{
			// Throws before any series is created when the context lacks the service.
			if (!context.SupportsService<IOutputDataCreator>())
				throw new System.InvalidOperationException("Service does not support output data creation");
			var svc = context.GetService<IOutputDataCreator>();

			var res = new BloodHoundNodeStateData() {
				LongOutput = svc.CreateDataSeries(),
				ShortOutput = svc.CreateDataSeries()
			};
			// When this flag is false, LongSignals and ShortSignals stay null.
			if (CreateBoolSeries)
			{
				res.LongSignals = svc.CreateBoolSeries();
				res.ShortSignals = svc.CreateBoolSeries();
			}
			// The inner creator receives the same context, so it can request the same services.
			if (InternalStateData != null)
				res.Data = InternalStateData.CreateStateData(context);

			return res;
		}

		public bool CreateBoolSeries
		{
			get { return _bCreateBoolSeries; }
			set { _bCreateBoolSeries = value; }
		}

		public IStateDataCreator<object> InternalStateData
		{
			get { return _internalStateData; }
			set { _internalStateData = value; }
		}

		#endregion
	}
}
