/*
 * Shows a Crystal report of PDC rows fetched through clsChequeIssued, filtered by one of four
 * criteria: date range, date range plus bank, date range plus payee name, or invoice month. A
 * single ReportDocument is shared by every filter handler. Each handler replaces its data source,
 * sets the FromDate and ToDate parameters, then hands it to the viewer. The Load handler must run
 * first, because it loads the report layout and fills the bank list and the payee suggestions.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace ChequePrinter.Forms
{
    public class frmPDCReport : Form
    {
        private SplitContainer splitContainer1;
        private Label label2;
        private DateTimePicker txtFromDate;
        private Label label1;
        private Button btnView;
        private DateTimePicker txtToDate;
        private CrystalDecisions.Windows.Forms.CrystalReportViewer PDCViewer;
        private Label label3;
        private ComboBox cmbBankNames;
        private TextBox txtToWhoom;
        private Label label4;
        private Label label5;
        private DateTimePicker txtInvoiceMonth;
        private Button btnView1;

        ChequePrinter.Classes.clsChequeIssued objChequeIssued = new ChequePrinter.Classes.clsChequeIssued();
        /// <summary>
        /// Shared by all filter handlers and released in Dispose, since it is not part of
        /// components.
        /// </summary>
        CrystalDecisions.CrystalReports.Engine.ReportDocument RD = new CrystalDecisions.CrystalReports.Engine.ReportDocument();

        dsCPSTableAdapters.tblBankNamesTableAdapter objBanks = new dsCPSTableAdapters.tblBankNamesTableAdapter();
        dsCPSTableAdapters.tblAddressBookTableAdapter objAddressBook = new ChequePrinter.dsCPSTableAdapters.tblAddressBookTableAdapter();

        private IContainer components = null;

        public frmPDCReport()
        {
            InitializeComponent();
        }

        private void frmPDCReport_Load(object sender, EventArgs e)
        {
            cmbBankNames.DataSource = objBanks.GetData();
            cmbBankNames.DisplayMember = "BankName";
            // Binding the data source selects the first bank, so the selection is cleared here;
            // the change handler ignores index -1, and no bank filter applies until the user picks
            // one.
            cmbBankNames.SelectedIndex = -1;
            AutoCompleteStringCollection Coll = new AutoCompleteStringCollection();

            foreach (DataRow row in objAddressBook.GetData().Rows)
            {
                Coll.Add(row["Name"].ToString());
            }

            txtToWhoom.AutoCompleteCustomSource = Coll;
            // The layout file is resolved relative to the executable's folder and must exist there
            // before any filter can display.
            RD.Load(Application.StartupPath + "\\Reports\\rptPDCReport.rpt");
        }

        private void btnView_Click(object sender, EventArgs e)
        {

            // The picker values are passed with their time of day, unlike the payee filter, which
            // passes only the date part.
            RD.SetDataSource(objChequeIssued.getPDCBetweenDates(txtFromDate.Value, txtToDate.Value));

            RD.SetParameterValue("FromDate", txtFromDate.Value);
            RD.SetParameterValue("ToDate", txtToDate.Value);

            PDCViewer.ReportSource = RD;
        }

        private void txtBankName_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void cmbBankNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Index -1 means no bank is chosen, including the reset done during Load.
                if (cmbBankNames.SelectedIndex != -1)
                {

                    RD.SetDataSource(objChequeIssued.getPDCBetweenDatesByBank(txtFromDate.Value, txtToDate.Value, cmbBankNames.Text));

                    RD.SetParameterValue("FromDate", txtFromDate.Value);
                    RD.SetParameterValue("ToDate", txtToDate.Value);
                    PDCViewer.ReportSource = RD;
                }
            }
            catch
            { }

        }

        private void txtToWhoom_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Enter key runs the query, and the typed text is sent even when it matches
            // no suggestion.
            if (e.KeyCode == Keys.Enter)
            {
                // .Date drops the time of day, so a picker set to 14:30 on a date is sent as
                // midnight of that date.
                RD.SetDataSource(objChequeIssued.getPDCBetweenDatesByToWhoom(txtFromDate.Value.Date, txtToDate.Value.Date, txtToWhoom.Text));

                RD.SetParameterValue("FromDate", txtFromDate.Value);
                RD.SetParameterValue("ToDate", txtToDate.Value);
                PDCViewer.ReportSource = RD;
            }
        }

        private void btnView1_Click(object sender, EventArgs e)
        {
            // Text follows the picker's custom format, a full month name and a four-digit year, so
            // the query receives that string rather than a date.
            RD.SetDataSource(objChequeIssued.getPDCByInvoiceMonth(txtInvoiceMonth.Text));

            RD.SetParameterValue("FromDate", txtInvoiceMonth.Value);
            RD.SetParameterValue("ToDate", txtToDate.Value);

            PDCViewer.ReportSource = RD;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // RD is released only on an explicit dispose, never during finalization.
            if (disposing)
            {
                RD.Close();
                RD.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmPDCReport));
            this.splitContainer1 = new SplitContainer();
            this.btnView1 = new Button();
            this.txtInvoiceMonth = new DateTimePicker();
            this.label5 = new Label();
            this.txtToWhoom = new TextBox();
            this.label4 = new Label();
            this.cmbBankNames = new ComboBox();
            this.label3 = new Label();
            this.btnView = new Button();
            this.txtToDate = new DateTimePicker();
            this.txtFromDate = new DateTimePicker();
            this.label1 = new Label();
            this.label2 = new Label();
            this.PDCViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = Color.White;
            this.splitContainer1.Panel1.Controls.Add(this.btnView1);
            this.splitContainer1.Panel1.Controls.Add(this.txtInvoiceMonth);
            this.splitContainer1.Panel1.Controls.Add(this.label5);
            this.splitContainer1.Panel1.Controls.Add(this.txtToWhoom);
            this.splitContainer1.Panel1.Controls.Add(this.label4);
            this.splitContainer1.Panel1.Controls.Add(this.cmbBankNames);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.btnView);
            this.splitContainer1.Panel1.Controls.Add(this.txtToDate);
            this.splitContainer1.Panel1.Controls.Add(this.txtFromDate);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.PDCViewer);
            this.splitContainer1.Size = new Size(1305, 620);
            this.splitContainer1.SplitterDistance = 86;
            this.splitContainer1.TabIndex = 0;
            // 
            // btnView1
            // 
            this.btnView1.Location = new Point(803, 48);
            this.btnView1.Name = "btnView1";
            this.btnView1.Size = new Size(75, 23);
            this.btnView1.TabIndex = 54;
            this.btnView1.Text = "View";
            this.btnView1.UseVisualStyleBackColor = true;
            this.btnView1.Click += new EventHandler(this.btnView1_Click);
            // 
            // txtInvoiceMonth
            // 
            this.txtInvoiceMonth.CustomFormat = "MMMM yyyy";
            this.txtInvoiceMonth.Format = DateTimePickerFormat.Custom;
            this.txtInvoiceMonth.Location = new Point(639, 51);
            this.txtInvoiceMonth.Name = "txtInvoiceMonth";
            this.txtInvoiceMonth.ShowUpDown = true;
            this.txtInvoiceMonth.Size = new Size(158, 20);
            this.txtInvoiceMonth.TabIndex = 53;
            // 
            // label5
            // 
            this.label5.BackColor = Color.FromArgb(128, 64, 64);
            this.label5.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = Color.White;
            this.label5.Location = new Point(517, 51);
            this.label5.Name = "label5";
            this.label5.Size = new Size(280, 20);
            this.label5.TabIndex = 46;
            this.label5.Text = "By Invoice Month";
            this.label5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtToWhoom
            // 
            this.txtToWhoom.AllowDrop = true;
            this.txtToWhoom.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.txtToWhoom.AutoCompleteSource = AutoCompleteSource.CustomSource;
            this.txtToWhoom.BorderStyle = BorderStyle.FixedSingle;
            this.txtToWhoom.Location = new Point(114, 54);
            this.txtToWhoom.Name = "txtToWhoom";
            this.txtToWhoom.Size = new Size(287, 20);
            this.txtToWhoom.TabIndex = 45;
            this.txtToWhoom.KeyDown += new KeyEventHandler(this.txtToWhoom_KeyDown);
            // 
            // label4
            // 
            this.label4.BackColor = Color.FromArgb(128, 64, 64);
            this.label4.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = Color.White;
            this.label4.Location = new Point(20, 54);
            this.label4.Name = "label4";
            this.label4.Size = new Size(94, 20);
            this.label4.TabIndex = 44;
            this.label4.Text = "  To Whom";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // cmbBankNames
            // 
            this.cmbBankNames.FormattingEnabled = true;
            this.cmbBankNames.Location = new Point(601, 19);
            this.cmbBankNames.Name = "cmbBankNames";
            this.cmbBankNames.Size = new Size(196, 21);
            this.cmbBankNames.TabIndex = 43;
            this.cmbBankNames.SelectedIndexChanged += new EventHandler(this.cmbBankNames_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.BackColor = Color.FromArgb(128, 64, 64);
            this.label3.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(517, 19);
            this.label3.Name = "label3";
            this.label3.Size = new Size(88, 21);
            this.label3.TabIndex = 34;
            this.label3.Text = "Select Bank";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnView
            // 
            this.btnView.Location = new Point(406, 18);
            this.btnView.Name = "btnView";
            this.btnView.Size = new Size(68, 23);
            this.btnView.TabIndex = 33;
            this.btnView.Text = "View";
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new EventHandler(this.btnView_Click);
            // 
            // txtToDate
            // 
            this.txtToDate.Format = DateTimePickerFormat.Short;
            this.txtToDate.Location = new Point(288, 20);
            this.txtToDate.Name = "txtToDate";
            this.txtToDate.Size = new Size(112, 20);
            this.txtToDate.TabIndex = 32;
            // 
            // txtFromDate
            // 
            this.txtFromDate.Format = DateTimePickerFormat.Short;
            this.txtFromDate.Location = new Point(95, 20);
            this.txtFromDate.Name = "txtFromDate";
            this.txtFromDate.Size = new Size(97, 20);
            this.txtFromDate.TabIndex = 31;
            // 
            // label1
            // 
            this.label1.BackColor = Color.FromArgb(128, 64, 64);
            this.label1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(225, 19);
            this.label1.Name = "label1";
            this.label1.Size = new Size(176, 22);
            this.label1.TabIndex = 30;
            this.label1.Text = "     To";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.BackColor = Color.FromArgb(128, 64, 64);
            this.label2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(20, 19);
            this.label2.Name = "label2";
            this.label2.Size = new Size(173, 22);
            this.label2.TabIndex = 29;
            this.label2.Text = "Date From";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // PDCViewer
            // 
            this.PDCViewer.ActiveViewIndex = -1;
            this.PDCViewer.BorderStyle = BorderStyle.FixedSingle;
            this.PDCViewer.Cursor = Cursors.Default;
            this.PDCViewer.Dock = DockStyle.Fill;
            this.PDCViewer.Location = new Point(0, 0);
            this.PDCViewer.Name = "PDCViewer";
            this.PDCViewer.Size = new Size(1305, 530);
            this.PDCViewer.TabIndex = 0;
            this.PDCViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;
            // 
            // frmPDCReport
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1305, 620);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmPDCReport";
            this.Text = "PDC Report";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.frmPDCReport_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
