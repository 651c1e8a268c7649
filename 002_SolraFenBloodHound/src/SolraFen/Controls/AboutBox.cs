using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SolraFen.Controls
{
    /// <summary>
    /// Shows the add-on's product name, version, copyright, company and description, read from
    /// the attributes of the assembly that holds it, with an OK button. Missing attributes are
    /// left out; the product name falls back to the title, then to the assembly name.
    /// </summary>
    public class AboutBox : Form
    {
        private Label _lblProduct;
        private Label _lblVersion;
        private Label _lblCopyright;
        private Label _lblCompany;
        private TextBox _txtDescription;
        private Button _btnOk;
        private TableLayoutPanel _layout;

        public AboutBox()
        {
            // Must run first: it creates the labels and text box that the lines below fill, which
            // are null before it.
            InitializeComponent();

            Assembly assembly = typeof(AboutBox).Assembly;
            string product = ReadAttribute<AssemblyProductAttribute>(assembly, a => a.Product);
            if (string.IsNullOrEmpty(product))
            {
                product = ReadAttribute<AssemblyTitleAttribute>(assembly, a => a.Title);
            }

            if (string.IsNullOrEmpty(product))
            {
                product = assembly.GetName().Name;
            }

            string version = ReadAttribute<AssemblyFileVersionAttribute>(assembly, a => a.Version);
            if (string.IsNullOrEmpty(version))
            {
                // Used when no file version attribute is present, so the version line is never
                // blank.
                version = assembly.GetName().Version.ToString();
            }

            Text = "About " + product;
            _lblProduct.Text = product;
            _lblVersion.Text = "Version " + version;
            SetOptional(_lblCopyright, ReadAttribute<AssemblyCopyrightAttribute>(assembly, a => a.Copyright));
            SetOptional(_lblCompany, ReadAttribute<AssemblyCompanyAttribute>(assembly, a => a.Company));
            string description = ReadAttribute<AssemblyDescriptionAttribute>(assembly, a => a.Description);
            _txtDescription.Text = description ?? string.Empty;
            _txtDescription.Visible = !string.IsNullOrEmpty(description);
        }

        private static string ReadAttribute<T>(Assembly assembly, Func<T, string> read) where T : Attribute
        {
            object[] attributes = assembly.GetCustomAttributes(typeof(T), false);
            // Only the first attribute found is read, and inherited ones are not counted; with
            // none, read is never called and the result is null.
            return attributes.Length > 0 ? read((T)attributes[0]) : null;
        }

        private static void SetOptional(Label label, string text)
        {
            label.Text = text ?? string.Empty;
            label.Visible = !string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// A one-column table of six rows in which only the description row stretches. The OK
        /// button is both the accept and the cancel button, so Enter and Escape both close the
        /// dialog with DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            _layout = new TableLayoutPanel();
            _lblProduct = new Label();
            _lblVersion = new Label();
            _lblCopyright = new Label();
            _lblCompany = new Label();
            _txtDescription = new TextBox();
            _btnOk = new Button();
            _layout.SuspendLayout();
            SuspendLayout();
            //
            // _lblProduct
            //
            _lblProduct.AutoSize = true;
            _lblProduct.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
            _lblProduct.Margin = new Padding(3, 0, 3, 8);
            _lblProduct.Name = "_lblProduct";
            //
            // _lblVersion
            //
            _lblVersion.AutoSize = true;
            _lblVersion.Margin = new Padding(3, 0, 3, 4);
            _lblVersion.Name = "_lblVersion";
            //
            // _lblCopyright
            //
            _lblCopyright.AutoSize = true;
            _lblCopyright.Margin = new Padding(3, 0, 3, 4);
            _lblCopyright.Name = "_lblCopyright";
            //
            // _lblCompany
            //
            _lblCompany.AutoSize = true;
            _lblCompany.Margin = new Padding(3, 0, 3, 4);
            _lblCompany.Name = "_lblCompany";
            //
            // _txtDescription
            //
            _txtDescription.Dock = DockStyle.Fill;
            _txtDescription.Multiline = true;
            _txtDescription.Name = "_txtDescription";
            _txtDescription.ReadOnly = true;
            _txtDescription.ScrollBars = ScrollBars.Vertical;
            _txtDescription.TabStop = false;
            //
            // _btnOk
            //
            _btnOk.Anchor = AnchorStyles.Right;
            _btnOk.DialogResult = DialogResult.OK;
            _btnOk.Name = "_btnOk";
            _btnOk.Size = new Size(75, 23);
            _btnOk.Text = "OK";
            _btnOk.UseVisualStyleBackColor = true;
            //
            // _layout
            //
            _layout.ColumnCount = 1;
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            _layout.Controls.Add(_lblProduct, 0, 0);
            _layout.Controls.Add(_lblVersion, 0, 1);
            _layout.Controls.Add(_lblCopyright, 0, 2);
            _layout.Controls.Add(_lblCompany, 0, 3);
            _layout.Controls.Add(_txtDescription, 0, 4);
            _layout.Controls.Add(_btnOk, 0, 5);
            _layout.Dock = DockStyle.Fill;
            _layout.Name = "_layout";
            _layout.Padding = new Padding(10);
            _layout.RowCount = 6;
            _layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            _layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            //
            // AboutBox
            //
            AcceptButton = _btnOk;
            CancelButton = _btnOk;
            ClientSize = new Size(380, 240);
            Controls.Add(_layout);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutBox";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            _layout.ResumeLayout(false);
            _layout.PerformLayout();
            ResumeLayout(false);
        }
    }
}
