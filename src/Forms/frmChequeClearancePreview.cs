/*
 * Shows a cheque clearance report in a maximized window. The caller passes a DataTable to the
 * constructor. On Load, the form loads the report file from the Reports folder beside the
 * executable, binds that table to it and hands it to the viewer, which fills the whole form.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.Shared;

namespace ChequePrinter.Forms
{
    public class frmChequeClearancePreview : Form
    {
        private CrystalReportViewer ReportViewer;
        private ReportDocument RD = new ReportDocument();
        private DataTable ParamReportTable = new DataTable();
        private IContainer components = null;

        public frmChequeClearancePreview()
        {
            InitializeComponent();
        }

        public frmChequeClearancePreview(DataTable ReportTable)
        {
            InitializeComponent();
            // The parameterless constructor keeps the empty table from the field initializer, so
            // the report then shows no rows.
            this.ParamReportTable = ReportTable;
        }

        private void frmChequeClearancePreview_Load(object sender, EventArgs e)
        {
            // Load fires after construction, so the table passed to the constructor is already in
            // place when it is bound here.
            RD.Load(Application.StartupPath + "\\Reports\\rptChequeClearanceReport.rpt");
            RD.SetDataSource(this.ParamReportTable);
            ReportViewer.ReportSource = RD;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The report document is not held in components, so it is closed and released
                // here.
                RD.Close();
                RD.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmChequeClearancePreview));
            this.ReportViewer = new CrystalReportViewer();
            this.SuspendLayout();
            // 
            // ReportViewer
            // 
            this.ReportViewer.ActiveViewIndex = -1;
            this.ReportViewer.BorderStyle = BorderStyle.FixedSingle;
            this.ReportViewer.Cursor = Cursors.Default;
            this.ReportViewer.Dock = DockStyle.Fill;
            this.ReportViewer.Location = new Point(0, 0);
            this.ReportViewer.Name = "ReportViewer";
            this.ReportViewer.Size = new Size(1041, 552);
            this.ReportViewer.TabIndex = 0;
            // 
            // frmChequeClearancePreview
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1041, 552);
            this.Controls.Add(this.ReportViewer);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "frmChequeClearancePreview";
            this.Text = "Cheque Clearance Preview";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.frmChequeClearancePreview_Load);
            this.ResumeLayout(false);
        }
    }
}
