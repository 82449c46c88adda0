/*
 * Shows a monthly cheque issue abstract for one month, either for all banks or for a single bank.
 * On Load, the bank list fills the combo box and the report file is loaded once. The View button
 * and a bank selection each fetch rows for the picked month and year. They then rebind that same
 * document, set MonthOf and BankName, and reassign it to the viewer.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using ChequePrinter.dsCPSTableAdapters;
using CrystalDecisions.Shared;

namespace ChequePrinter.Forms
{
    public class frmChequeIssueAbstactViewer : Form
    {
        private SplitContainer splitContainer1;
        private Button btnView;
        private DateTimePicker txtMonthOf;
        private Label label4;
        private CrystalReportViewer ReportViewer;
        private ComboBox cmbBankNames;
        private Label label3;
        private ReportDocument RD = new ReportDocument();
        private GetChequeIssueMonthlyAbstractTableAdapter objMonthlyAbstract = new GetChequeIssueMonthlyAbstractTableAdapter();
        private tblBankNamesTableAdapter objBanks = new tblBankNamesTableAdapter();
        private IContainer components = null;

        public frmChequeIssueAbstactViewer()
        {
            InitializeComponent();
        }

        private void btnView_Click(object sender, EventArgs e)
        {
            DataTable objTable;
            objTable = objMonthlyAbstract.GetData(this.txtMonthOf.Value.Month, this.txtMonthOf.Value.Year);
            RD.SetDataSource(objTable);
            // MonthOf gets the picker's displayed text in MMMM yyyy form, so the report heading
            // matches what the user sees.
            RD.SetParameterValue("MonthOf", this.txtMonthOf.Text);
            RD.SetParameterValue("BankName", "All Banks");
            ReportViewer.ReportSource = RD;
            // Clearing the selection makes the handler skip index -1, so the all-banks report
            // stays on screen. A later pick of any bank, even the same one, then changes the index
            // and refreshes the report.
            cmbBankNames.SelectedIndex = -1;
        }

        private void frmChequeIssueAbstactViewer_Load(object sender, EventArgs e)
        {
            cmbBankNames.DataSource = objBanks.GetData();
            cmbBankNames.DisplayMember = "BankName";
            cmbBankNames.SelectedIndex = -1;
            // Both the View button and the bank handler rebind this one loaded document, so they
            // rely on Load having run first.
            RD.Load(Application.StartupPath + "\\Reports\\crChequeIssueMonthlyAbstract.rpt");
        }

        private void cmbBankNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbBankNames.SelectedIndex != -1)
            {
                try
                {
                    DataTable objTable;
                    // The combo box text filters the rows. Any failure while fetching or binding
                    // is swallowed, and the viewer keeps its previous report.
                    objTable = objMonthlyAbstract.GetBankwiseChequeIssueMonthlyAbstract(this.txtMonthOf.Value.Month, this.txtMonthOf.Value.Year, cmbBankNames.Text);
                    RD.SetDataSource(objTable);
                    RD.SetParameterValue("MonthOf", this.txtMonthOf.Text);
                    RD.SetParameterValue("BankName", cmbBankNames.Text);
                    ReportViewer.ReportSource = RD;
                }
                catch
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                RD.Close();
                RD.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmChequeIssueAbstactViewer));
            this.splitContainer1 = new SplitContainer();
            this.cmbBankNames = new ComboBox();
            this.label3 = new Label();
            this.btnView = new Button();
            this.txtMonthOf = new DateTimePicker();
            this.label4 = new Label();
            this.ReportViewer = new CrystalReportViewer();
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
            this.splitContainer1.Panel1.Controls.Add(this.cmbBankNames);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.btnView);
            this.splitContainer1.Panel1.Controls.Add(this.txtMonthOf);
            this.splitContainer1.Panel1.Controls.Add(this.label4);
            this.splitContainer1.Panel2.Controls.Add(this.ReportViewer);
            this.splitContainer1.Size = new Size(1093, 568);
            this.splitContainer1.SplitterDistance = 47;
            this.splitContainer1.TabIndex = 0;
            // 
            // cmbBankNames
            // 
            this.cmbBankNames.FormattingEnabled = true;
            this.cmbBankNames.Location = new Point(580, 13);
            this.cmbBankNames.Name = "cmbBankNames";
            this.cmbBankNames.Size = new Size(196, 21);
            this.cmbBankNames.TabIndex = 47;
            this.cmbBankNames.SelectedIndexChanged += new EventHandler(this.cmbBankNames_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.BackColor = Color.FromArgb(128, 64, 64);
            this.label3.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(496, 13);
            this.label3.Name = "label3";
            this.label3.Size = new Size(88, 21);
            this.label3.TabIndex = 46;
            this.label3.Text = "Select Bank";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnView
            // 
            this.btnView.Location = new Point(336, 12);
            this.btnView.Name = "btnView";
            this.btnView.Size = new Size(75, 23);
            this.btnView.TabIndex = 45;
            this.btnView.Text = "View";
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new EventHandler(this.btnView_Click);
            // 
            // txtMonthOf
            // 
            this.txtMonthOf.CustomFormat = "MMMM yyyy";
            this.txtMonthOf.Format = DateTimePickerFormat.Custom;
            this.txtMonthOf.Location = new Point(165, 14);
            this.txtMonthOf.Name = "txtMonthOf";
            this.txtMonthOf.Size = new Size(164, 20);
            this.txtMonthOf.TabIndex = 44;
            // 
            // label4
            // 
            this.label4.BackColor = Color.FromArgb(128, 64, 64);
            this.label4.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = Color.White;
            this.label4.Location = new Point(32, 13);
            this.label4.Name = "label4";
            this.label4.Size = new Size(298, 22);
            this.label4.TabIndex = 43;
            this.label4.Text = "      Select Month";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ReportViewer
            // 
            this.ReportViewer.ActiveViewIndex = -1;
            this.ReportViewer.BorderStyle = BorderStyle.FixedSingle;
            this.ReportViewer.Cursor = Cursors.Default;
            this.ReportViewer.Dock = DockStyle.Fill;
            this.ReportViewer.Location = new Point(0, 0);
            this.ReportViewer.Name = "ReportViewer";
            this.ReportViewer.Size = new Size(1093, 517);
            this.ReportViewer.TabIndex = 0;
            // 
            // frmChequeIssueAbstactViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1093, 568);
            this.Controls.Add(this.splitContainer1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "frmChequeIssueAbstactViewer";
            this.Text = "Cheque Issue Abstract";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.frmChequeIssueAbstactViewer_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
