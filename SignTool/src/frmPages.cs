using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SignTool
{
    /// <summary>
    /// This form asks for the pages for Tools > Manipulate Pages and, for Insert and Replace, for
    /// the PDF file whose pages are used.
    /// </summary>
    public partial class frmPages : Form
    {
        int _firstPage = 1;
        int _lastPage;
        bool _singlePage;
        bool _askPdfFile;
        List<int> _pageNumbers = new List<int>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="caption">Window caption, the name of the menu item</param>
        /// <param name="pagesLabel">What the page box asks for</param>
        /// <param name="askPdfFile">Whether the dialog also asks for another PDF file</param>
        public frmPages(string caption, string pagesLabel, bool askPdfFile)
        {
            InitializeComponent();
            this.Text = caption;
            lblPages.Text = pagesLabel;
            _askPdfFile = askPdfFile;
            lblPdfFile.Visible = askPdfFile;
            txtPdfFile.Visible = askPdfFile;
            btnBrowse.Visible = askPdfFile;
        }

        /// <summary>
        /// Sets the lowest page number accepted (1 unless set).
        /// </summary>
        public int FirstPage
        {
            set
            {
                _firstPage = value;
            }
        }

        /// <summary>
        /// Sets the highest page number accepted, the page count of the document.
        /// </summary>
        public int LastPage
        {
            set
            {
                _lastPage = value;
            }
        }

        /// <summary>
        /// Sets whether exactly one page number is asked for instead of a list of pages.
        /// </summary>
        public bool SinglePage
        {
            set
            {
                _singlePage = value;
            }
        }

        /// <summary>
        /// Gets the pages entered, in the order entered; filled when OK is pressed.
        /// </summary>
        public List<int> PageNumbers
        {
            get
            {
                return _pageNumbers;
            }
        }

        /// <summary>
        /// Gets the PDF file chosen.
        /// </summary>
        public string PdfFile
        {
            get
            {
                return txtPdfFile.Text.Trim();
            }
        }

        /// <summary>
        /// Browse button click event. Lets the user choose the other PDF file.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "PDF files (*.pdf)|*.pdf";
            openDialog.Title = "Select a PDF file";
            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                txtPdfFile.Text = openDialog.FileName;
            }
        }

        /// <summary>
        /// OK button click event. The pages are read as numbers and ranges separated by commas,
        /// for example 1-3,5, each within FirstPage and LastPage.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            _pageNumbers.Clear();
            bool valid = true;
            foreach (string part in txtPages.Text.Split(','))
            {
                string[] range = part.Split('-');
                int from = 0;
                int to = 0;
                valid = range.Length <= 2 && int.TryParse(range[0], out from) && int.TryParse(range[range.Length - 1], out to) && from >= _firstPage && from <= to && to <= _lastPage;
                if (!valid)
                    break;
                for (int page = from; page <= to; page++)
                {
                    _pageNumbers.Add(page);
                }
            }
            if (!valid || (_singlePage && _pageNumbers.Count != 1))
            {
                if (_singlePage)
                    MessageBox.Show("Please enter one page number from " + _firstPage + " to " + _lastPage + ".", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show("Please enter pages from " + _firstPage + " to " + _lastPage + ", for example 1-3,5.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // None keeps the dialog open for another try.
                this.DialogResult = DialogResult.None;
                return;
            }
            if (_askPdfFile && !File.Exists(this.PdfFile))
            {
                MessageBox.Show("Please select the PDF file to proceed.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.DialogResult = DialogResult.None;
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
