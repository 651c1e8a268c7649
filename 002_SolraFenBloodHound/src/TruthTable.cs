/*
 * TruthTableRow holds the set of input names that must be signaled, an output value and a
 * description. TruthTable is a serializable list of rows with a deep Clone. TruthTableEditor opens
 * a modal TruthTableForm from the property grid, passing each variable input name and whether that
 * input is connected. It returns the edited table only on OK and stores the dialog size back on
 * the node. TruthTypeConverter shows placeholder text in the grid in place of the table's
 * contents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using SolraFen.Common;
using SolraFen.Utils;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using NinjaTrader.Cbi;

namespace SolraFen.BloodHound
{
    [Serializable]
    public class TruthTableRow : ICloneable
    {
        #region Methods
        /// <summary>
        /// Names are copied into the new row's own HashSet, so the clone and the original never
        /// share a set.
        /// </summary>
        public object Clone()
        {
            var ttrOut = new TruthTableRow();

            foreach(var s in this._Signaled)
                ttrOut.Signaled.Add(s);

            ttrOut.Output = this.Output;
            ttrOut.Description = Description;

            return(ttrOut);
        }

        /// <summary>
        /// Compares the two sets while ignoring order. Since a HashSet holds no duplicates, equal
        /// counts plus full containment mean the sets are equal: {A,B} against {B,A} is true, {A}
        /// against {A,B} is false.
        /// </summary>
        public bool CompareSignals(TruthTableRow BRow)
        {
            bool bResult;

            if (BRow.Signaled.Count != this.Signaled.Count)
                bResult = false;
            else
            {
                bResult = true;

                foreach(var b in this.Signaled)
                    if (!BRow.Signaled.Contains(b))
                    {
                        bResult = false;
                        break;
                    }
            }

            return(bResult);
        }
        #endregion 

        #region Properties
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public double Output
        {
            get { return _dOutput; }
            set { _dOutput = value; }
        }

        public HashSet<string> Signaled
        {
            get { return _Signaled; }
            set { _Signaled = value; }
        }
        #endregion 

        #region Fields
        /// <summary>
        /// A new row outputs 1.0 unless changed.
        /// </summary>
        private double _dOutput = 1.0;
        private string _Description;
        private HashSet<string> _Signaled = new HashSet<string>();
        #endregion 
    }
    public class TruthTable : SerializableList<TruthTableRow>, ICloneable
    {
        #region Methods
        public object Clone()
        {
            var rOut = new TruthTable();

            foreach (var r in this)
                rOut.Add((TruthTableRow)r.Clone());

            return (rOut);
        }
        #endregion 
    }
    public class TruthTableEditor : UITypeEditor
    {
        #region Methods
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            #region Variable Declaration
            object oResult;
            TruthTable ttCol = (TruthTable)value;
            #endregion

            if (context.Instance is LogicTruthTableNode)
            {
                #region Variable Declaration
                var n = (LogicTruthTableNode)context.Instance;
                #endregion 

                Dictionary<string,bool> dVariableChildNames = new Dictionary<string,bool>();

                // The loop stops one short, so the last variable name is not passed to the form.
                // With names In1, In2 and In3, the form gets In1 and In2. Each flag is true when
                // the child slot at i plus NumberFixedChildren is filled.
                for (int i = 0; i < n.VariableChildNames.Count - 1; i++)
                    dVariableChildNames.Add(n.VariableChildNames[i],
                                            n.ChildNodes[i + n.NumberFixedChildren] != null);


                // The form is disposed as soon as editing ends, whatever the dialog result.
                using (var form = new TruthTableForm(dVariableChildNames, ttCol))
                {
                    if (provider != null)
                    {
                        var edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

                        if (edSvc != null)
                        {
                            if (context.Instance is LogicTruthTableNode)
                            {
                                #region Variable Declaration
                                var nSize = (LogicTruthTableNode)context.Instance;
                                #endregion 

                                // Reopens the dialog at the size recorded last time, if any.
                                if (!nSize.TruthTableSize.IsEmpty)
                                    form.Size = nSize.TruthTableSize;
                            }

                            // Only OK saves the size and returns the form's table. Any other
                            // result, or a missing service provider, returns the original value
                            // unchanged.
                            if (edSvc.ShowDialog(form) == DialogResult.OK)
                            {
                                if (context.Instance is LogicTruthTableNode)
                                {
                                    #region Variable Declaration
                                    var nResult = (LogicTruthTableNode)context.Instance;
                                    #endregion 

                                    nResult.TruthTableSize = form.Size;
                                }

                                oResult = form.TruthTable;
                            }
                            else
                                oResult = value;
                        }
                        else
                            oResult = value;
                    } else 
                        oResult = value;
                }
            } else
                oResult = value;

            return (oResult); 
        }

        /// <summary>
        /// Modal style makes the grid show a button that opens the dialog.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return (UITypeEditorEditStyle.Modal);
        }
        #endregion 
    }
    public class TruthTypeConverter : TypeConverter 
    {
        #region Methods
        /// <summary>
        /// Converts only to string, and the text is "Click to edit..." whatever the table holds.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string)) || base.CanConvertTo(destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return ("Click to edit...");

            return (base.ConvertTo(context, culture, value, destinationType));
        } 
        #endregion 
    }
}
