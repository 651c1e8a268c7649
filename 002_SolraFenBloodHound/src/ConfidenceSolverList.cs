/*
 * A serializable binding list of confidence solvers that raises SolverRemoved, with the item and
 * its index, when solvers leave the list by removal or clearing. ToArray copies the current items
 * into a new array. ValueTypes finds the solver types the list may hold by scanning the assembly
 * through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SolraFen.Utils;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace SolraFen.BloodHound
{
	public class ConfidenceSolverList : SerializableBindingList<BloodHound.ConfidenceSolver>
	{
		public event Action<ConfidenceSolver, int> SolverRemoved;

		public ConfidenceSolverList()
			: base()
		{

		}
		public ConfidenceSolverList(IList<ConfidenceSolver> list)
			: base(list)
		{
		}
		protected ConfidenceSolverList(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Fires the event for each item with its index before clearing, so handlers still see the
		/// list intact; with no subscribers the loop is skipped entirely.
		/// </summary>
		protected override void ClearItems()
		{
			if (SolverRemoved != null)
			{
				for (int i = 0; i < this.Count; i++)
					SolverRemoved(this[i], i);
			}
			base.ClearItems();
		}
		/// <summary>
		/// The item is captured before removal because the index no longer refers to it afterwards;
		/// the event reports the index it had.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			var item = this[index];
			base.RemoveItem(index);
			if (SolverRemoved != null)
			{
				SolverRemoved(item, index);
			}
		}
		public BloodHound.ConfidenceSolver[] ToArray()
		{
			var ret = new BloodHound.ConfidenceSolver[this.Count];
			this.CopyTo(ret, 0);
			return ret;
		}

		/// <summary>
		/// Returns every non-abstract subclass of ConfidenceSolver in the assembly that declares
		/// it. The list is rebuilt on each read, and assignments are discarded.
		/// </summary>
		public override Type[] ValueTypes
		{
			get
			{
				var tList = new List<Type>();
				var baseClass = typeof(BloodHound.ConfidenceSolver);
				foreach (Type t in baseClass.Assembly.GetTypes())
				{
					if (t.IsSubclassOf(baseClass) && !t.IsAbstract)
						tList.Add(t);
				}
				var ret = tList.ToArray();
				return ret;
			}
			set { }
		}
	}
}
