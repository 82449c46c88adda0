/*
 * Shared WinForms helpers. An Enter-key handler moves focus to a target control and preselects its
 * text, and a grid routine empties a DataGridView down to one fresh row; both take controls and
 * events passed in from a form's handlers. InputBoxCombo builds a small modal dialog entirely in
 * code and returns two things: the button the user chose, and, through its ref parameter, the
 * combo box text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace ChequePrinter.Classes
{
    class ComponentActions
    {
        /// <summary>
        /// Moves focus to the given target control, not the one that raised the event. Callers pass
        /// the next control in the tab sequence.
        /// </summary>
        public void SetFocusNext(Control ct, KeyEventArgs evt)
        {
            // Other keys fall through untouched, so this can be called from any KeyDown handler
            // without filtering first.
            if (evt.KeyCode == Keys.Enter)
            {
                ct.Focus();

                // Selecting the existing text means the next typed characters replace it instead
                // of being appended.
                if (ct is TextBox)
                {
                    TextBox txt = (TextBox)ct;
                    txt.SelectAll();
                }
                else if (ct is NumericUpDown)
                {
                    NumericUpDown nup = (NumericUpDown)ct;
                    // NumericUpDown has no SelectAll, so the whole displayed text is selected by
                    // position and length.
                    nup.Select(0, nup.Text.Length);
                }

                // Keeps the Enter keystroke from also being processed by the control that now has
                // focus.
                evt.SuppressKeyPress = true;
            }
        }

        public void ClearGridViews(DataGridView dgv)
        {
            // The uncommitted new row of a grid that lets users add rows cannot be removed, so it
            // is left out of the count.
            int RowCount = dgv.Rows.Count - (dgv.NewRowIndex >= 0 ? 1 : 0);
            if (RowCount > 0)
            {
                // RemoveAt(0) is repeated because each removal shifts the remaining rows up. For
                // example, 3 committed rows plus the new row give Count 4 and RowCount 3, so index
                // 0 is removed three times.
                for (int i = RowCount; i > 0; i--)
                {
                    dgv.Rows.RemoveAt(0);
                }
            }
            // Leaves the grid with one blank row ready for entry, whether or not it held rows
            // before.
            dgv.Rows.Add();
        }

        /// <summary>
        /// The ref value both pre-fills the combo text and receives the final text. ComboItems is
        /// used only when ComboDataSource is null; otherwise the data source is bound with the
        /// given display and value members.
        /// </summary>
        public static DialogResult InputBoxCombo(string Title, string PromptText, ComboBoxStyle ComboStyle, object[] ComboItems, object ComboDataSource, string DisplayMember, string ValueMember, ref string value)
        {
            using Form form = new Form();
            Label label = new Label();
            ComboBox combobox = new ComboBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            label.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            label.BackColor = System.Drawing.Color.Teal;
            label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            label.Location = new System.Drawing.Point(-4, 1);
            label.Name = "lblCaption";
            label.Size = new System.Drawing.Size(277, 17);
            label.TabIndex = 0;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.Text = PromptText;

            combobox.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            combobox.Location = new System.Drawing.Point(-1, 19);
            combobox.DropDownStyle = ComboStyle;
            combobox.FormattingEnabled = true;
            combobox.Name = "cmbInput";
            combobox.Size = new System.Drawing.Size(274, 20);
            combobox.TabIndex = 1;

            // DisplayMember and ValueMember are set before DataSource so the binding uses them as
            // soon as the list is attached.
            if (ComboDataSource == null)
                combobox.Items.AddRange(ComboItems);
            else
            {
                combobox.DisplayMember = DisplayMember;
                combobox.ValueMember = ValueMember;
                combobox.DataSource = ComboDataSource;
            }
            // Set after the items or binding are in place, so the pre-filled text is applied to
            // the populated list.
            combobox.Text = value;

            // 
            // buttonOk
            // 
            buttonOk.Anchor = (AnchorStyles.Top);
            buttonOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            buttonOk.Location = new System.Drawing.Point(53, 55);
            buttonOk.Name = "btnOK";
            buttonOk.Size = new System.Drawing.Size(80, 25);
            buttonOk.TabIndex = 2;
            buttonOk.Text = "O&K";
            buttonOk.UseVisualStyleBackColor = true;
            // Giving the buttons a DialogResult closes the modal form with that result when they
            // are clicked, without click handlers.
            buttonOk.DialogResult = DialogResult.OK;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = (AnchorStyles.Top);
            buttonCancel.Location = new System.Drawing.Point(142, 55);
            buttonCancel.Name = "btnCancel";
            buttonCancel.Size = new System.Drawing.Size(80, 25);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "&Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.DialogResult = DialogResult.Cancel;
            // 
            // form
            // 
            form.AcceptButton = buttonOk;
            form.AutoScaleMode = AutoScaleMode.Font;
            form.CancelButton = buttonCancel;
            form.Size = new System.Drawing.Size(290, 130);
            form.Controls.Add(buttonCancel);
            form.Controls.Add(buttonOk);
            form.Controls.Add(combobox);
            form.Controls.Add(label);
            form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            form.ResumeLayout(false);
            form.PerformLayout();
            form.StartPosition = FormStartPosition.CenterParent;
            form.Text = Title;

            // Blocks until the user closes the dialog; the form is disposed when the method
            // returns because of the using declaration.
            DialogResult dialogResult = form.ShowDialog();
            // Read after the dialog closes, even on Cancel, so callers must check the returned
            // DialogResult before trusting value.
            value = combobox.Text;
            return dialogResult;
        }
    }
}
