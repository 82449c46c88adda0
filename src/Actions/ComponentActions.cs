using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace ChequePrinter.Actions
{
    /// <summary>
    /// Same Enter-to-next-control and grid-reset helpers as ChequePrinter.Classes.ComponentActions.
    /// </summary>
    class ComponentActions
    {
        public void SetFocusNext(Control ct, KeyEventArgs evt)
        {
            if (evt.KeyCode == Keys.Enter)
            {
                ct.Focus();

                if (ct is TextBox)
                {
                    TextBox txt = (TextBox)ct;
                    txt.SelectAll();
                }
                else if(ct is NumericUpDown)
                {
                    NumericUpDown nup = (NumericUpDown)ct;
                    nup.Select(0, nup.Text.Length);
                }

                evt.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Leaves one blank row. The grid must be unbound for Rows.Add to work.
        /// </summary>
        public void ClearGridViews(DataGridView dgv)
        {
            // The uncommitted new row cannot be removed, so it is left out of the count.
            int RowCount = dgv.Rows.Count - (dgv.NewRowIndex >= 0 ? 1 : 0);
            if (RowCount > 0)
            {
                for (int i = RowCount; i > 0; i--)
                {
                    dgv.Rows.RemoveAt(0);
                }
            }
            dgv.Rows.Add();
        }
    }

}
