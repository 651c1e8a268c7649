namespace SolraFen.BloodHound
{
	using System.ComponentModel;
	using System.Xml.Serialization;

	using NinjaTrader.Cbi;
	using NinjaTrader.Data;

	using SolraFen.PlatformServices;
	using SolraFen.Utils;

	/// <summary>
	/// Base class used to define logical function nodes.
	/// <para>
	/// Functions nodes are the perhaps the only type of logical nodes that can be
	/// used to build meaning full connections within the context of the logical
	/// model.
	/// </para>
	/// </summary>
	public abstract class LogicFunctionNode : LogicNode
	{
		/// <summary>
		/// A reset happens when any selected option matches, on either the input child or the reset
		/// child. Each child is tested in both the evaluated and the opposite direction against the
		/// same threshold, where a value at or above the threshold counts as a signal. A null child
		/// never causes a reset. Both indexes must be within ChildNodes.
		/// </summary>
		protected bool IsReset(IIndicatorServices parent, MarketPosition direction,
			EFNResetOptions resetOptions, double dSignalThreshold, int iInputChildIndex,
			int iResetChildIndex, int iBarsAgo)
		{
			var oppositeDir = direction == MarketPosition.Long ? MarketPosition.Short : MarketPosition.Long;

			var bInputReset = false;
			var bResetReset = false;

			var inputNode = ChildNodes[iInputChildIndex];

			if (inputNode != null)
			{
				var isInputSignal = inputNode.GetValue(parent, direction, iBarsAgo) >= dSignalThreshold;
				var isOppositeInputSignal = inputNode.GetValue(parent, oppositeDir, iBarsAgo) >= dSignalThreshold;

				// Reset if reset option = input signal, and signal for the input child node is true
				// Reset if reset option = input no signal, and no signal for the input child node is true
				// Reset if reset option = opposite input signal, and opposite signal for the input child node is true
				// Reset if reset option = opposite input no signal, and opposite signal for the input child node is false
				bInputReset = (resetOptions.Has(EFNResetOptions.InputSignal) && isInputSignal)
					|| (resetOptions.Has(EFNResetOptions.InputNoSignal) && !isInputSignal)
					|| (resetOptions.Has(EFNResetOptions.InputOppositeSignal) && isOppositeInputSignal)
					|| (resetOptions.Has(EFNResetOptions.InputOppositeNoSignal) && !isOppositeInputSignal);
			}

			var resetNode = ChildNodes[iResetChildIndex];

			if (resetNode != null)
			{
				var isResetSignal = resetNode.GetValue(parent, direction, iBarsAgo) >= dSignalThreshold;
				var isOppositeResetSignal = resetNode.GetValue(parent, oppositeDir, iBarsAgo) >= dSignalThreshold;

				// Reset if reset option = reset signal, and signal for the reset child node is true
				// Reset if reset option = reset no signal, and no signal for the reset child node is true
				// Reset if reset option = opposite reset signal, and opposite signal for the reset child node is true
				// Reset if reset option = opposite reset no signal, and opposite signal for the reset child node is false
				bResetReset = (resetOptions.Has(EFNResetOptions.ResetSignal) && isResetSignal)
					|| (resetOptions.Has(EFNResetOptions.ResetNoSignal) && !isResetSignal)
					|| (resetOptions.Has(EFNResetOptions.ResetOppositeSignal) && isOppositeResetSignal)
					|| (resetOptions.Has(EFNResetOptions.ResetOppositeNoSignal) && !isOppositeResetSignal);
			}

			return (bInputReset || bResetReset);
		}

		#region Public members
		/// <summary>
		/// Read through reflection on every access. The first attribute found wins, and an
		/// inherited attribute counts.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public EFunctionNodes FunctionNodeType
		{
			get
			{
				var attrs = GetType().GetCustomAttributes(typeof(LogicFunctionNodeTypeAttribute), true);

				if (attrs != null && attrs.Length >= 1)
				{
					var attr = (LogicFunctionNodeTypeAttribute)attrs[0];

					return (attr.FunctionNodeType);
				}

				return (EFunctionNodes.None);
			}
		}
		#endregion
	}
}
