/*
 * Base class for every node in a logic template. Each node keeps per-indicator state in a
 * BloodHoundNodeStateData held by the context's state manager and keyed by the node. Nodes
 * register that state before reading values and remove it when done. Output lookups fetch the long
 * or short data series from that state and read values by bars-ago offset. Subclasses supply their
 * own inner state through OnCreateStateData; a null result is replaced by a NullData placeholder.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using SolraFen.PlatformServices;
using SolraFen.Utils;
using SolraFen.BloodHound.PlatformServices;

namespace SolraFen.BloodHound
{
	public abstract class LogicTemplateChild : CustomTypeDescriptor, IStateDataCreator<object>, IStateDataCreator<BloodHoundNodeStateData>
	{
		/// <summary>
		/// Placeholder returned when no inner state exists, so callers never receive null.
		/// </summary>
		protected class NullData { }
		public abstract string Name { get; set; }

		/// <summary>
		/// Created once per node and passed to every state lookup, so the manager can build this
		/// node's state on first access.
		/// </summary>
		readonly CreateBloodHoundNodeStateDataWrapper _CreateStateData;

		public LogicTemplateChild()
		{
			_CreateStateData = new CreateBloodHoundNodeStateDataWrapper(false, this);
		}

		/// <summary>
		/// Returns the Data held in this node's state entry, or a fresh NullData when that entry
		/// has no data.
		/// </summary>
		protected virtual object GetInnerStateObject(IIndicatorServices context)
		{
			var stateData = context.GetService<IStateDataManager<BloodHoundNodeStateData>>().GetStateData(this, context, _CreateStateData);
			if (stateData.Data != null)
			{
				return stateData.Data;
			}
			return new NullData();
		}
		/// <summary>
		/// Gets the output data series of this node for the given direction
		/// </summary>
		public IOutputDataSeries GetOutputDataSeries(IIndicatorServices parent, NinjaTrader.Cbi.MarketPosition direction)
		{
			// Selects LongOutput when the direction is Long; every other direction, including
			// Flat, selects ShortOutput.
			var stateData = parent.GetService<IStateDataManager<BloodHoundNodeStateData>>().GetStateData(this, parent, _CreateStateData);
			var result = direction == NinjaTrader.Cbi.MarketPosition.Long ? stateData.LongOutput : stateData.ShortOutput;
			return result;
		}
		/// <summary>
		/// Throws rather than returning a default, so callers that cannot be sure a value exists
		/// should check HasValue first.
		/// </summary>
		public virtual double GetValue(IIndicatorServices parent, NinjaTrader.Cbi.MarketPosition direction, int iBarsAgo)
		{
			var dataSeries = GetOutputDataSeries(parent, direction);
			if (!dataSeries.ContainsValue(iBarsAgo))
			{
				throw new InvalidProgramException(string.Format("Tried to get value for {0} [ID:{1}] on bars ago {2}, but no value exists",
					this.Name, this.ID, iBarsAgo));
			}
			return dataSeries[iBarsAgo];
		}
		public virtual bool HasValue(IIndicatorServices parent, NinjaTrader.Cbi.MarketPosition direction, int iBarsAgo)
		{
			var result = this.GetOutputDataSeries(parent, direction).ContainsValue(iBarsAgo);
			return result;
		}

		/// <summary>
		/// Default inner state is null, which the object creator below turns into NullData;
		/// subclasses override this to supply real state.
		/// </summary>
		protected virtual object OnCreateStateData(IIndicatorServices parent)
		{
			object data = null;
			return data;
		}

		/// <summary>
		/// Each instance draws a fresh ID at construction; a value assigned later, as during
		/// deserialization, replaces it.
		/// </summary>
		int _iID = MathUtils.GenerateUniqueID();
		[Browsable(false)]
		public int ID
		{
			get { return _iID; }
			set { _iID = value; }
		}
		/// <summary>
		/// Kept out of XML serialization, so after loading it must be set again, which is the link
		/// IntegrityMissingTemplateLink repairs.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public LogicTemplate LogicTemplate
		{
			get { return _Parent; }
			set { _Parent = value; }
		}
		LogicTemplate _Parent;

		#region IStateDataCreator Members

		public void RegisterStateData(IIndicatorServices parent)
		{
			// Passes this node both as the key and as the creator, so the manager can build the
			// state through the explicit interface method below.
			parent.GetService<IStateDataManager<BloodHoundNodeStateData>>().RegisterStateData(this, parent, this);
		}
		public void RemoveStateData(IIndicatorServices parent)
		{
			parent.GetService<IStateDataManager<BloodHoundNodeStateData>>().RemoveStateData(this);
		}
		/// <summary>
		/// Delegates to the wrapper built in the constructor.
		/// </summary>
		BloodHoundNodeStateData IStateDataCreator<BloodHoundNodeStateData>.CreateStateData(IIndicatorServices context)
		{
			var data = _CreateStateData.CreateStateData(context);
			return data;
		}

		/// <summary>
		/// Wraps the subclass's inner state and substitutes NullData when it is null.
		/// </summary>
		object IStateDataCreator<object>.CreateStateData(IIndicatorServices context)
		{
			var data = OnCreateStateData(context);
			return (data == null) ? new NullData() : data;
		}

		#endregion
	}
}
