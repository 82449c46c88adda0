/*
 * Static wrappers around MessageBox that show fixed success, error and confirmation texts, all
 * titled with the shared caption from dbVars. The Question methods turn the user's Yes/No choice
 * into a Boolean, so callers can put them straight into an if condition before saving, deleting or
 * updating.
 */
using System;
using System.Windows.Forms;

namespace ChequePrinter.Actions
{
    class lwMesssages:dbVars
    {
        public static void SaveSuccess()
        {
            MessageBox.Show("Data Saved Successfully", dbVars.MsgCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Shows caller-supplied text with the Stop icon, unlike ShowError, whose text is fixed.
        /// </summary>
        public static void MakeError(String ErrMsg)
        {
            MessageBox.Show(ErrMsg, dbVars.MsgCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
        public static void DeleteSuccess()
        {
            MessageBox.Show("Data Deleted Successfully", dbVars.MsgCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        public static void UpdationSuccess()
        {
            MessageBox.Show("Data Updated Successfully", dbVars.MsgCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Returns true only when the dialog result is Yes; every other result counts as a refusal.
        /// </summary>
        public static Boolean SaveQuestion()        
        {
            if (MessageBox.Show("Do You Want To Save....?", dbVars.MsgCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same Yes/No pattern as SaveQuestion, with a warning that the delete may affect related
        /// data.
        /// </summary>
        public static Boolean DeleteQuestion()
        {
            if (MessageBox.Show("Do You Want To Delete The Data. It May Be Effect Other Datas ....?", dbVars.MsgCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static Boolean UpdateQuestion()
        {
            if (MessageBox.Show("Do You Want To Update The Data. It May Be Effect Other Datas ....?", dbVars.MsgCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Generic failure notice with fixed text, for callers that have no specific message to
        /// show.
        /// </summary>
        public static void ShowError()
        {
            MessageBox.Show("Transaction Error", dbVars.MsgCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
}
}
