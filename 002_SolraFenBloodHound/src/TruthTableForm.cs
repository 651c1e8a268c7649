/*
 * A dialog that edits a truth table whose rows pair a set of signaled inputs with a description
 * and a numeric output. It works on a clone, builds one check-box column per input key when the
 * form loads, and writes the grid back into the clone only when OK is pressed. Closing after OK is
 * blocked while two rows signal the same inputs, and the offending rows are flagged with error
 * text. The caller reads the result through the TruthTable property.
 */
namespace SolraFen.BloodHound
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.ComponentModel;

    using SolraFen.Utils;
    using SolraFen.Properties;

    public class TruthTableForm : Form
    {
        #region Fields

        /// <summary>
        /// Keyed by input name, which is also the check-box column name; a false value marks an
        /// input as not connected.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, bool> _Inputs;
        /// <summary>
        /// Working copy edited by the dialog; the caller's table is not touched.
        /// </summary>
        private TruthTable _TruthTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewTextBoxColumn Output;
        /// <summary>
        /// Set by OK and cleared by Cancel; FormClosing checks for duplicates only while it is set.
        /// </summary>
        private bool _bCheckRows;
        private System.Windows.Forms.Button _btnAddRow;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.DataGridView _dgTruthTable;
        private IContainer components;

        #endregion

        #region Constructors

        /// <summary>
        /// The grid is filled on Load, not here, so _Inputs and the clone must be ready before the
        /// form is shown.
        /// </summary>
        public TruthTableForm(Dictionary<string, bool> inputs, TruthTable truthTable)
        {
            _Inputs = inputs;
            _TruthTable = (TruthTable)truthTable.Clone();
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The last column is always Output, because RebuildUI inserts input columns before it, so
        /// a new row starts with output 1.0 and no inputs checked.
        /// </summary>
        private void _btnAddRow_Click(object sender, EventArgs e)
        {
            int iRow = _dgTruthTable.Rows.Add();
            _dgTruthTable.Rows[iRow].Cells[_dgTruthTable.Columns.Count - 1].Value = 1.0;
        }

        private void _btnCancel_Click(object sender, EventArgs e)
        {
            _bCheckRows = false;
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The rows are read before DialogResult is set, because setting it closes the form and
        /// raises FormClosing, which may cancel the close.
        /// </summary>
        private void _btnOK_Click(object sender, EventArgs e)
        {
            ReadRows(_TruthTable);
            _bCheckRows = true;
            DialogResult = DialogResult.OK;
        }

        private void _dgTruthTable_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void _dgTruthTable_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the duplicate markers whenever a row loses focus; it only sets error text and
        /// never cancels validation.
        /// </summary>
        private void _dgTruthTable_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            VerifyDuplicates();
        }

        private void _dgTruthTable_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
        }

        private void _dgTruthTable_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates only the fixed Description and Output columns; input columns come from
        /// RebuildUI. AllowUserToAddRows is false, so rows can only be added through the add
        /// button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TruthTableForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this._dgTruthTable = new System.Windows.Forms.DataGridView();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Output = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnAddRow = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._dgTruthTable)).BeginInit();
            this.SuspendLayout();
            // 
            // _dgTruthTable
            // 
            this._dgTruthTable.AllowUserToAddRows = false;
            resources.ApplyResources(this._dgTruthTable, "_dgTruthTable");
            this._dgTruthTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dgTruthTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Description,
            this.Output});
            this._dgTruthTable.Name = "_dgTruthTable";
            this._dgTruthTable.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._dgTruthTable.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this._dgTruthTable.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this._dgTruthTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._dgTruthTable.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this._dgTruthTable_CellValueChanged);
            this._dgTruthTable.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this._dgTruthTable_RowsAdded);
            this._dgTruthTable.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this._dgTruthTable_RowValidating);
            this._dgTruthTable.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this._dgTruthTable_UserAddedRow);
            this._dgTruthTable.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this._dgTruthTable_UserDeletedRow);
            // 
            // Description
            // 
            this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Description.FillWeight = 80F;
            resources.ApplyResources(this.Description, "Description");
            this.Description.Name = "Description";
            // 
            // Output
            // 
            this.Output.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.Output.FillWeight = 20F;
            resources.ApplyResources(this.Output, "Output");
            this.Output.Name = "Output";
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _btnOK
            // 
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.Name = "_btnOK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _btnAddRow
            // 
            resources.ApplyResources(this._btnAddRow, "_btnAddRow");
            this._btnAddRow.Image = global::SolraFen.Properties.Resources.AddCircle;
            this._btnAddRow.Name = "_btnAddRow";
            this._btnAddRow.UseVisualStyleBackColor = true;
            this._btnAddRow.Click += new System.EventHandler(this._btnAddRow_Click);
            // 
            // TruthTableForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnAddRow);
            this.Controls.Add(this._dgTruthTable);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "TruthTableForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TruthTableForm_FormClosing);
            this.Load += new System.EventHandler(this.TruthTableForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._dgTruthTable)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Clears the target, then adds one row per grid row in grid order, telling cells apart by
        /// column name. For example, a row with A checked, B unchecked and Output "0.5" becomes
        /// Signaled {A} with output 0.5.
        /// </summary>
        private void ReadRows(TruthTable truthTable)
        {
            truthTable.Clear();

            foreach (DataGridViewRow row in _dgTruthTable.Rows)
            {
                TruthTableRow newRow = new TruthTableRow();

                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (cell.OwningColumn.Name == "Output")
                    {
                        // String outputs are parsed and doubles copied; a parse failure gives 1.0,
                        // and a null or empty cell leaves the new row's default output.
                        try
                        {
                            if (cell.Value != null)
                            {
                                if (cell.Value is string)
                                {
                                    if (!string.IsNullOrEmpty((string)cell.Value))
                                    {
                                        newRow.Output = double.Parse((string)cell.Value);
                                    }
                                }
                                else if (cell.Value is double)
                                {
                                    newRow.Output = (double) cell.Value;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            newRow.Output = 1.0;
                        }
                    }
                    else if (cell.OwningColumn.Name == "Description")
                    {
                        if (!string.IsNullOrEmpty((string)cell.Value))
                        {
                            newRow.Description = (string)cell.Value;
                        }
                    }
                    else
                    {
                        // Any other column is an input, and only a checked cell adds its name to
                        // Signaled; unset cells hold null and count as unchecked.
                        if (cell.Value != null && (bool)cell.Value)
                        {
                            newRow.Signaled.Add(cell.OwningColumn.Name);
                        }
                    }
                }
                truthTable.Add(newRow);
            }
        }

        /// <summary>
        /// Removes the input columns from any earlier build and all rows, then rebuilds from
        /// _Inputs and the working table. For example, inputs A and B give columns Description, A,
        /// B, Output.
        /// </summary>
        private void RebuildUI()
        {
            List<DataGridViewColumn> columnsToRemove = new List<DataGridViewColumn>();

            foreach (DataGridViewColumn column in _dgTruthTable.Columns)
            {
                if (column.Name != "Output" && column.Name != "Description")
                {
                    columnsToRemove.Add(column);
                }
            }

            foreach (DataGridViewColumn column in columnsToRemove)
            {
                _dgTruthTable.Columns.Remove(column);
            }

            _dgTruthTable.Rows.Clear();

            foreach (string input in _Inputs.Keys)
            {
                DataGridViewCheckBoxColumn newColumn = new DataGridViewCheckBoxColumn(false);
                newColumn.HeaderText = input;
                newColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                newColumn.Name = input;
                newColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                newColumn.Width = 50;
                // Inserting before the last column keeps Output last, which the add-row handler
                // relies on.
                _dgTruthTable.Columns.Insert(_dgTruthTable.Columns.Count - 1, newColumn);
            }

            // Fill the table now
            foreach (TruthTableRow truthRow in _TruthTable)
            {
                DataGridViewRow newRow = _dgTruthTable.Rows[_dgTruthTable.Rows.Add()];
                string errorText = string.Empty;

                foreach (DataGridViewCell cell in newRow.Cells)
                {
                    switch (cell.OwningColumn.Name)
                    {
                        case "Output":
                            cell.Value = truthRow.Output;
                            break;
                        case "Description":
                            cell.Value = truthRow.Description;
                            break;
                        default:
                            if (truthRow.Signaled.Contains(cell.OwningColumn.Name))
                            {
                                cell.Value = true;
                            }
                            // Every input column is checked, signaled or not, so each row lists
                            // all unconnected inputs, for example "Input(s) B, C are not
                            // connected."
                            if (!_Inputs[cell.OwningColumn.Name])
                            {
                                if (string.IsNullOrEmpty(errorText))
                                {
                                    errorText = cell.OwningColumn.Name;
                                }
                                else
                                {
                                    errorText = errorText + ", " + cell.OwningColumn.Name; 
                                }
                            }
                            break;
                    }
                }
                if (!string.IsNullOrEmpty(errorText))
                {
                    newRow.ErrorText = "Input(s) " + errorText + " are not connected.";
                }
            }
        }

        /// <summary>
        /// After OK, any duplicate row cancels the close and shows a message, leaving the dialog
        /// open for correction.
        /// </summary>
        private void TruthTableForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_bCheckRows)
            {
                if (VerifyDuplicates().Count > 0)
                {
                    e.Cancel = true;
                    MessageBox.Show("There are duplicate rows in your truth table.", "Duplicate Rows",
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        private void TruthTableForm_Load(object sender, EventArgs e)
        {
            RebuildUI();
        }

        /// <summary>
        /// Reads the grid into a throwaway table, compares each row with every other row by
        /// CompareSignals, and records the index of each row that matches another, so both rows of
        /// a pair are marked. Grid row i lines up with table row i because ReadRows adds rows in
        /// grid order. The error text it writes replaces any "not connected" text set by RebuildUI.
        /// </summary>
        private List<int> VerifyDuplicates()
        {
            HashSet<int> duplicateOffenders = new HashSet<int>();

            TruthTable newTable = new TruthTable();
            ReadRows(newTable);

            for (int row = 0; row < newTable.Count; row++)
            {
                TruthTableRow rowCheck = newTable[row];

                foreach (TruthTableRow testRow in newTable)
                {
                    if (testRow == rowCheck)
                        continue;

                    if (rowCheck.CompareSignals(testRow))
                    {
                        duplicateOffenders.Add(row);
                    }
                }
            }
            for (int row = 0; row < _dgTruthTable.Rows.Count; row++)
            {
                if (duplicateOffenders.Contains(row))
                {
                    _dgTruthTable.Rows[row].ErrorText = "Duplicate row";
                }
                else
                {
                    _dgTruthTable.Rows[row].ErrorText = string.Empty;                    
                }
            }
            return duplicateOffenders.ToList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the rows read from the grid after OK; Cancel does not read the grid into it.
        /// </summary>
        public TruthTable TruthTable
        {
            get { return _TruthTable; }
            set { _TruthTable = value; }
        }

        #endregion
    }
}
