namespace SolraFen.BloodHound
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Xml.Serialization;

	using NinjaTrader.Cbi;
	using NinjaTrader.Data;
	using NinjaTrader.Utils;

	using SolraFen.BloodHound.PlatformServices;
	using SolraFen.PlatformServices;
	using SolraFen.Utils;

	/// <summary>
	/// Base class for all nodes that exist in the Logic context.
	/// </summary>
	[Serializable]
	public abstract class LogicNode : LogicTemplateChild, ICloneable
	{
		#region Construction

		/// <summary>
		/// Reserves one null slot per fixed child name, so fixed children keep their positions and
		/// variable children always start at index NumberFixedChildren. FixedChildNames is virtual
		/// and is read here, in the base constructor, so an override must not depend on fields of
		/// the derived class.
		/// </summary>
		public LogicNode()
		{
			// Prefill all potential fixed nodes slots.
			for (var i = 0; i < NumberFixedChildren; i++)
			{
				_colChildNodes.Add(null);
			}
		}

		#endregion

		#region Internal members

		private bool _bEnabled = true;
		private LogicNodeCollection _colChildNodes = new LogicNodeCollection();
		private CreateBloodHoundNodeStateDataWrapper _CreateStateData;
		private double _dMax = 1.0;
		private double _dMin;
		private double _dWeight = 1.0;
		private HashSet<LogicNode> _lParentNodes = new HashSet<LogicNode>();
		private SerializableList<string> _lstVariableChildNames = new SerializableList<string>();

		#endregion

		#region Construction

		public event UnhandledExceptionEventHandler NotifyLogicRecoverableException;

		#endregion

		#region Implementation
		/// <summary>
		/// Order is hedge, then range transform, then weight. Example: 0.25 with Somewhat gives
		/// 0.5, with range 0.2 to 0.6 gives 0.4, and with weight 2 gives 0.8. Weight is not clamped
		/// above, so the result can go above 1.
		/// </summary>
		protected double AfterWeightsValue(double dEval)
		{
			return (Transform(Hedge(dEval)) * _dWeight);
		}

		/// <summary>
		/// Specific nodes can gain knowledge of whether a connection should be allowed so that events 
		/// can be subsequently generated when connection/disconnection occurs.
		/// </summary>
		public virtual bool AllowConnection(int iIdx, LogicNode proposedChild)
		{
			return (true);
		}

		#endregion
	
		private EFuzzyHedge _eHedgeOperation;
		private bool _bSomewhatCachedHedge;
		private bool _bVeryChachedHedge;
		private bool _bNotChachedHedge;

		/// <summary>
		/// The setter caches the flag tests so Hedge does not decode the enum on every evaluation.
		/// Always assign through this property and not the field, or the cached flags go stale.
		/// </summary>
		[Browsable(false)]
		public EFuzzyHedge HedgeOperation
		{
			get { return _eHedgeOperation; }
			set 
			{
				_eHedgeOperation = value;
				_bSomewhatCachedHedge = value.Has(EFuzzyHedge.Somewhat);
				_bVeryChachedHedge = value.Has(EFuzzyHedge.Very);
				_bNotChachedHedge = value.Has(EFuzzyHedge.Not);
			}
		}

		/// <summary>
		/// Somewhat takes priority over Very when both flags are set. Not is applied after either
		/// one, so Very|Not on 0.5 gives 1 - 0.25 = 0.75.
		/// </summary>
		private double Hedge(double value)
		{
			var dHedgedResult = value;

			if ( _bSomewhatCachedHedge)
			{
				dHedgedResult = Math.Sqrt(dHedgedResult);
			}
			else if (_bVeryChachedHedge)
			{
				dHedgedResult *= dHedgedResult;
			}

			if (_bNotChachedHedge)
			{
				dHedgedResult = 1.0 - dHedgedResult;
			}

			return (dHedgedResult);
		}
	
		#region ICloneable Members

		/// <summary>
		/// Children are not copied. The clone gets an empty collection, which also drops the null
		/// fixed slots that its own constructor filled in. Parent links are not copied either. Subclasses copy their own state in OnMemberwiseClone, and its return
		/// value is the result of Clone.
		/// </summary>
		public object Clone()
		{
			var clone = (LogicNode)Activator.CreateInstance(GetType());

			clone.HedgeOperation = _eHedgeOperation;
			clone._dMax = _dMax;
			clone._dMin = _dMin;
			clone._dWeight = _dWeight;
			clone._iX = _iX;
			clone._iY = _iY;

			clone.ID = ID;
			clone.Name = Name;
			clone._bEnabled = _bEnabled;

			if (ChildNodes != null)
			{
				clone.ChildNodes = new LogicNodeCollection();
			}

			if (VariableChildNames != null)
			{
				if (clone.VariableChildNames == null)
				{
					clone.VariableChildNames = new SerializableList<string>(VariableChildNames);
				}
				else
				{
					clone.VariableChildNames.Clear();
					clone.VariableChildNames.AddRange(VariableChildNames);
				}
			}

			object oNodeClone = OnMemberwiseClone(clone);

			return (oNodeClone);
		}

		#endregion

		/// <summary>
		/// Clamps to the range 0 to 1. Example: -0.3 gives 0 and 1.7 gives 1.
		/// </summary>
		protected static double Constrain(double input)
		{
			return (Math.Min(1.0, Math.Max(0, input)));
		}

		/// <summary>
		/// Matches by ID, not by reference, so a clone that shares an ID counts as contained.
		/// </summary>
		public bool ContainsChild(LogicNode childTest)
		{
			if (HasChildren && (ChildNodes != null))
			{
				foreach (var node in _colChildNodes)
				{
					if (node != null && node.ID == childTest.ID)
					{
						return (true);
					}
				}
			}

			return (false);
		}

		/// <summary>
		/// Determines if the current instance contains the given child node.
		/// </summary>
		/// <param name="childTest">Node to test.</param>
		/// <param name="bCheckVariableOnly">True if you only want to check variable child nodes, false otherwise.</param>
		/// <param name="iIdx">Specifies which child node to test, <paramref name="childTest"/> must be the same reference.</param>
		/// <returns>True if node is contained within the current instance, false otherwise.</returns>
		protected bool ContainsChild(LogicNode childTest, bool bCheckVariableOnly, int iIdx = -1)
		{
			// A fixed index can never match when only variable children are checked.
			if (iIdx != -1 && bCheckVariableOnly && iIdx < NumberFixedChildren)
			{
				return (false);
			}

			if (HasChildren && (ChildNodes != null))
			{
				for (
					int i = bCheckVariableOnly ? NumberFixedChildren : 0;
					i < ChildNodes.Count;
					i++
				)
				{
					var node = ChildNodes[i];

					if (node != null && node.ID == childTest.ID)
					{
						return (true);
					}
				}
			}

			return (false);
		}

		protected BoolSeries CreateBoolSeries(IIndicatorServices parent)
		{
			BoolSeries series = parent.GetService<IBloodHound>().CreateBoolSeries();

			return (series);
		}

		protected DataSeries CreateDataSeries(IIndicatorServices parent)
		{
			DataSeries series = parent.GetService<IBloodHound>().CreateDataSeries();

			return (series);
		}

		protected IntSeries CreateIntSeries(IIndicatorServices parent)
		{
			IntSeries series = parent.GetService<IBloodHound>().CreateIntSeries();

			return (series);
		}

		/// <summary>
		/// Evaluates children that cache their results in both directions first, so their series
		/// hold values for this bar before OnEvaluate reads them. A disabled node writes 0 into its
		/// cache and returns 0 without evaluating children.
		/// </summary>
		public double Evaluate(IIndicatorServices parent, MarketPosition direction, int iBarsAgo)
		{
			IOutputDataSeries oDataOutput = null;

			if (CacheData)
			{
				oDataOutput = GetOutputDataSeries(parent, direction);
			}

			if (!Enabled)
			{
				if (oDataOutput != null)
				{
					oDataOutput[iBarsAgo] = 0.0;
				}
				return 0.0;
			}

			if (HasChildren && (ChildNodes != null))
			{
				foreach (var node in ChildNodes)
				{
					if (node == null)
					{
						continue;
					}
					if (node.CacheData)
					{
						node.Evaluate(parent, MarketPosition.Long, iBarsAgo);
						node.Evaluate(parent, MarketPosition.Short, iBarsAgo);
					}
				}
			}

			var rawData = GetInnerStateObject(parent);

			try
			{
				// If we have a recoverable exception from an earlier computation, then we know we need to hop
				// over here, and not continue computation for result.
				// Do not set RecoverableException here

				var expRecoverableException = GetRecoverableException(parent);

				if (expRecoverableException == null)
				{
					var dRawValue = 0.0;

					// Node may have been marked dirty, invalidating caches and forcing an evaluation to occur.
					if (IsDirty(parent, direction, iBarsAgo))
					{
						dRawValue = OnEvaluate(parent, rawData, direction, iBarsAgo);
						var dProcessedValue = AfterWeightsValue(dRawValue);

						// Cache output
						if (oDataOutput != null)
						{
							oDataOutput[iBarsAgo] = dProcessedValue;
						}

						return dProcessedValue;
					}

					// Otherwise, cached value should exist and contains a valid value to return.
					return oDataOutput[iBarsAgo];
				}

				// An exception that is already recorded skips computation and returns 0. Only the
				// local copy is synced here, and the event is not raised again.
				if (RecoverableException != expRecoverableException)
				{
					RecoverableException = expRecoverableException;
				}
			}
			catch (BloodHoundRecoverableException expException)
			{
				SetRecoverableException(parent, expException);
				return 0.0;
			}
			return 0.0;
		}

		/// <summary>
		/// Get new variable child name for creation.
		/// </summary>
		/// <param name="lstExistingNames">List of existing names.</param>
		/// <returns>New name for a variable name child.</returns>
		public virtual string GetNewVariableChildName(List<string> lstExistingNames)
		{
			// The new name comes after the highest existing name, not the first gap. An empty list
			// yields the name for index 0.
			int iAlphaIndex = 0;

			foreach (var strName in lstExistingNames)
			{
				iAlphaIndex = Math.Max(TextUtils.ConvertAlphaToInt(strName) + 1, iAlphaIndex);
			}

			var strNewName = TextUtils.ConvertIntToAlphabet(iAlphaIndex);

			return (strNewName);
		}

		#region ICustomTypeDescriptor Overrides
		/// <summary>
		/// Called to get the properties of a type.
		/// </summary>
		/// <param name="attributes">An array of attributes to use as a filter. Can be a null reference (Nothing in Visual Basic).</param>
		/// <returns>
		/// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"/> with the properties that match the specified attributes.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">if <paramref name="attributes" />is null.</exception>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			var nativeCol = TypeDescriptor.GetProperties(GetType(), attributes);

			var pdEntries = new PropertyDescriptor[nativeCol.Count];

			nativeCol.CopyTo(pdEntries, 0);

			var pdExtended = new PropertyDescriptorCollection(pdEntries);

			ModifyPropertyCollection(pdExtended);

			return (pdExtended);
		}

		/// <summary>
		/// Returns an owner of a specified property.
		/// </summary>
		/// <returns>
		/// Returns an <see cref="T:System.Object"/> that represents the owner of the specified property.
		/// </returns>
		/// <param name="pd">A <see cref="T:System.ComponentModel.PropertyDescriptor"/> for which to retrieve the owner.</param>
		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			object oOwner = this;

			return (oOwner);
		}

		#endregion

		protected virtual BloodHoundRecoverableException GetRecoverableException(IIndicatorServices parent)
		{
			BloodHoundRecoverableException expRecoverableException = parent.GetService<IBloodHound>()
					.GetRecoverableException(ID);

			return (expRecoverableException);
		}

		/// <summary>
		/// Needs strictly more than iBarsAgo + iNeedBars. Example: with iBarsAgo 2 and iNeedBars
		/// 10, CurrentBar must be 13 or more.
		/// </summary>
		public bool HasEnoughBars(IIndicatorServices parent, int iBarsAgo, int iNeedBars)
		{
			bool bHasEnough = (parent.GetService<IIndicatorState>().CurrentBar > (iBarsAgo + (iNeedBars)));

			return (bHasEnough);
		}

		/// <summary>
		/// Determines if the current instance contains a child with the given ID.
		/// </summary>
		/// <param name="id">Node id to test.</param>
		/// <returns>True if an instance with the given id exists, false otherwise.</returns>
		public bool IsConnectedTo(int id)
		{
			if (ID == id)
			{
				return (true);
			}
			else
			{
				foreach (var node in _colChildNodes)
				{
					if (node != null && node.IsConnectedTo(id))
					{
						return (true);
					}
				}
			}

			return (false);
		}

		/// <summary>
		/// Used by the node implementation to determine if the current cache is still valid.
		/// </summary>
		/// <param name="parent">A parent indicator.</param>
		/// <param name="direction">The direction of the evaluation.</param>
		/// <param name="iBarsAgo">The ending point in the market data series ago (1 is
		/// the previous bar for example).</param>
		/// <returns>True if the current output structure must be updated, false otherwise.</returns>
		public virtual bool IsDirty(IIndicatorServices parent, MarketPosition direction,
			int iBarsAgo)
		{
			// The current bar, at iBarsAgo 0, is always recomputed, because its value can change
			// while the bar forms. Older bars are recomputed only when no cached value exists.
			bool bIsDirty = (iBarsAgo == 0 || !(CacheData
				&& GetOutputDataSeries(parent, direction).ContainsValue(iBarsAgo)));

			return (bIsDirty);
		}

		/// <summary>
		/// Allows the node implementation to add additional properties to the property grid.
		/// </summary>
		/// <param name="col">An instance of <see cref="PropertyDescriptorCollection"/> that
		/// represents all properties of this logic node.</param>
		protected virtual void ModifyPropertyCollection(PropertyDescriptorCollection col)
		{
		}

		/// <summary>
		/// Notification event raised after the specified node has been connected.
		/// </summary>
		/// <param name="iIdx">Index of child that is connected.</param>
		/// <param name="child">The node that has been connected.</param>
		public virtual void OnChildConnected(int iIdx, LogicNode child)
		{
		}

		/// <summary>
		/// Notification event raised after the specified node has been disconnected from the tree.
		/// </summary>
		/// <param name="iIdx">Index of child that is connected.</param>
		/// <param name="child">The node that has been disconnected.</param>
		public virtual void OnChildDisconnected(int iIdx, LogicNode child)
		{
		}

		public virtual void OnLogicNodePropertyChanged(object oarent, string name, object oldValue)
		{
		}

		/// <summary>
		/// Matching solver nodes are collected first and removed after the loop, because removing
		/// them during the foreach would invalidate the enumerator. It recurses only into children
		/// that are not solver nodes.
		/// </summary>
		public virtual void OnRemoveSolver(int iSolverID)
		{
			var lstSolversToRemove = new List<LogicSolverValueNode>();

			if (HasChildren && (ChildNodes != null))
			{
				foreach (var child in ChildNodes)
				{
					if (child == null)
					{
						continue;
					}

					if (child is LogicSolverValueNode)
					{
						var childSolver = child as LogicSolverValueNode;

						if (childSolver.SolverID == iSolverID)
						{
							lstSolversToRemove.Add(childSolver);
						}
					}
					else
					{
						child.OnRemoveSolver(iSolverID);
					}
				}

				foreach (var node in lstSolversToRemove)
				{
					// Fixed input slots keep their position, so the reference is nulled there.
					int i = ChildNodes.IndexOf(node);
					if (i < NumberFixedChildren)
						ChildNodes[i] = null;
					else
						ChildNodes.RemoveAt(i);
				}
			}
		}

		#region Public properties

		[Browsable(false)]
		protected virtual bool CacheData
		{
			get { return (true); }
		}

		[Browsable(false)]
		[XmlIgnore]
		public virtual LogicNodeCollection ChildNodes
		{
			get { return (_colChildNodes); }
			set { _colChildNodes = value; }
		}

		[GridCategory("\r\r\r\rBehavior")]
		public bool Enabled
		{
			get { return (_bEnabled); }
			set { _bEnabled = value; }
		}

		[Browsable(false)]
		public virtual string[] FixedChildNames
		{
			get { return (null); }
		}

		[Browsable(false)]
		[XmlIgnore]
		public virtual bool HasChildren
		{
			get { return (_colChildNodes != null && _colChildNodes.Count > 0); }
		}

		[Browsable(false)]
		public double MaxRangeTransform
		{
			get { return (_dMax); }
			// Both range bounds are clamped to the range 0 to 1, but Min is not kept below Max. If
			// Min is greater than Max, Transform inverts the scale.
			set { _dMax = Math.Max(Math.Min(1.0, value), 0); }
		}

		[Browsable(false)]
		public double MinRangeTransform
		{
			get { return (_dMin); }
			set { _dMin = Math.Max(Math.Min(1.0, value), 0); }
		}

		[GridCategory("\r\r\r\r\rDisplay")]
		public override string Name
		{
			// A blank name falls back to the display name from the type attributes and stays set
			// after the first read.
			get
			{
				var strName = GetType().GetDisplayNameFromAttributes();

				if (string.IsNullOrEmpty(_strName) && (!string.IsNullOrEmpty(strName)))
				{
					_strName = strName;
				}

				return (_strName);
			}
			set
			{
				_strName = value;
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		public int NumberFixedChildren
		{
			get
			{
				if (FixedChildNames != null)
				{
					return (FixedChildNames.Length);
				}

				return 0;
			}
		}

		[XmlIgnore]
		[Browsable(false)]
		public HashSet<LogicNode> ParentNodes
		{
			get { return (_lParentNodes); }
			set { _lParentNodes = value; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public BloodHoundRecoverableException RecoverableException
		{
			get { return (_expRecoverableException); }
			protected set
			{
				_expRecoverableException = value;
			}
		}

		[Browsable(false)]
		public SerializableList<string> VariableChildNames
		{
			get { return (_lstVariableChildNames); }
			set { _lstVariableChildNames = value; }
		}


		[Browsable(false)]
		public virtual bool VariableChildren
		{
			get { return (false); }
		}

		[Browsable(false)]
		public double Weight
		{
			get { return (_dWeight); }
			// Negative weights become 0, which forces the output to 0.
			set { _dWeight = Math.Max(value, 0.0); }
		}

		private int _iX;
		private int _iY;
		private string _strName;

		[Browsable(false)]
		public int X
		{
			get { return (_iX); }
			set
			{
				if (_iX != value)
				{
					_iX = value;
				}
			}
		}

		[Browsable(false)]
		public int Y
		{
			get { return (_iY); }
			set
			{
				if (_iY != value)
				{
					_iY = value;
				}
			}
		}

		#endregion

		#region Exception Rescueing
		
		/// <summary>
		/// The field is volatile because the recoverable exception can be read from another thread,
		/// such as the UI, while evaluation writes it.
		/// </summary>
		private volatile BloodHoundRecoverableException _expRecoverableException;

		/// <summary>
		/// Clears all set BloodHoundRecoverable exceptions.
		/// </summary>
		/// <param name="parent">parent indication for propogation of exceptions.</param>
		public virtual void SetDirty(IIndicatorServices parent)
		{
			parent.GetService<IBloodHound>().ClearRecoverableException(ID);
			_expRecoverableException = null;

			// Invalidate cache and remove all output values
			if (CacheData)
			{
				var longOut = GetOutputDataSeries(parent, MarketPosition.Long);
				var shortOut = GetOutputDataSeries(parent, MarketPosition.Short);

				// Uses the long count for both series, which assumes the two series have equal
				// length.
				for (var i = 0; i < longOut.Count; i++)
				{
					longOut.Reset(i);
					shortOut.Reset(i);
				}
			}

			if (ParentNodes != null)
			{
				foreach (var node in ParentNodes)
				{
					node.SetDirty(parent);
				}
			}
		}

		protected virtual void SetRecoverableException(IIndicatorServices parent, BloodHoundRecoverableException value)
		{
			var bloodHound = parent.GetService<IBloodHound>();

			// Only a changed exception is stored and reported, so repeat failures do not flood
			// subscribers.
			if (bloodHound.GetRecoverableException(ID) != value)
			{
				bloodHound.SetRecoverableException(ID, value);

				_expRecoverableException = value;

				if (NotifyLogicRecoverableException != null)
				{
					NotifyLogicRecoverableException(this, new UnhandledExceptionEventArgs(value, false));
				}
			}
		}

		protected void SetRecoverableException(IIndicatorServices parent, string msg)
		{
			SetRecoverableException(parent, new BloodHoundRecoverableException(msg, this));
		}

		/// <summary>
		/// The message is formatted with string.Format, so literal braces in it must be doubled.
		/// </summary>
		protected void SetRecoverableException(IIndicatorServices parent, string msg, params object[] args)
		{
			SetRecoverableException(parent, string.Format(msg, args));
		}

		#endregion

		#region Abstract members

		protected abstract double OnEvaluate(IIndicatorServices parent, object stateData,
			MarketPosition direction, int iBarsAgo);

		protected abstract object OnMemberwiseClone(LogicNode node);

		/// <summary>
		/// Clears the parent nodes of this node and of all its descendants.
		/// </summary>
		internal void ResetParents()
		{
			ParentNodes.Clear();

			if (ChildNodes != null)
			{
				foreach (var child in ChildNodes)
				{
					if (child == null)
					{
						continue;
					}

					child.ResetParents();
				}
			}
		}

		/// <summary>
		/// Sets all children to this parents LogicTemplate, and puts this node in the parents collection.
		/// </summary>
		internal void SetChildrentToParent()
		{
			if (ChildNodes != null)
			{
				foreach (var child in ChildNodes)
				{
					if (child == null)
					{
						continue;
					}

					child.LogicTemplate = LogicTemplate;
					child.ParentNodes.Add(this);
					child.SetChildrentToParent();
				}
			}
		}

		/// <summary>
		/// Maps the range 0 to 1 onto Min to Max. Example: with Min 0.2 and Max 0.6, an input of
		/// 0.5 gives 0.4.
		/// </summary>
		private double Transform(double rawValue)
		{
			return ((_dMax - _dMin) * rawValue) + _dMin;
		}

		#endregion
	}
}
