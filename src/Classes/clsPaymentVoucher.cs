/*
 * Saves a payment voucher and its invoice and cheque lines in one SQL transaction, reading the
 * lines straight from two DataGridViews. Insert runs InsPaymentVoucher, takes the new id from an
 * output parameter and adds one InsPaymentVoucherDetails row per grid row. Update runs
 * UpdatePaymentVoucher, clears the voucher's detail rows with DeletePaymentVoucherDetails and
 * inserts them again from the grids. Both commit only after every step succeeds and return the
 * voucher id, or -1 otherwise; NextVoucherNo proposes the next number from the table adapter.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace ChequePrinter.Classes
{
    class clsPaymentVoucher
    {
        #region variables
        /// <summary>
        /// Read from the application settings once per instance, and each save opens its own
        /// connection with it.
        /// </summary>
        string connStr = Properties.Settings.Default.dbChequePrinterConnectionString;
        /// <summary>
        /// Used only by NextVoucherNo; the saves go through SqlCommand instead.
        /// </summary>
        dsCPSTableAdapters.tblPaymentVoucherTableAdapter objPaymentVoucher = new dsCPSTableAdapters.tblPaymentVoucherTableAdapter();
        #endregion

        #region functions
        /// <summary>
        /// The voucher grid needs Particulars, InvoiceAmount, InvNo and InvDate columns, and the
        /// cheque grid needs ChequeDetails, ChkAmount, ChkNo and DateOfCheque. A missing column or
        /// a null grid throws inside the try and yields -1.
        /// </summary>
        public long InsertPaymentVoucher(string ReceivedBy, decimal ReceivedAmount, string Remarks, DataGridView VoucherDetails, DataGridView ChequeDetails
            , DateTime PaymentDate,string RefNo,string Currency,string BranchCode)
        {
            using SqlConnection CN = new SqlConnection(connStr);
            if (CN.State != ConnectionState.Open)
            {
                CN.Open();
            }

            // Disposing the transaction rolls it back when an early return leaves it uncommitted.
            using SqlTransaction TRN = CN.BeginTransaction();
            using SqlCommand CMD = new SqlCommand();
            CMD.Connection = CN;
            CMD.CommandType = CommandType.StoredProcedure;
            // Every command must carry the transaction, because SqlClient rejects a command that
            // doesn't name the pending local transaction on its connection.
            CMD.Transaction = TRN;

            long InsertedId;
            try
            {
                CMD.CommandText = "InsPaymentVoucher";
                // One command is reused for every procedure call, so its parameters are cleared
                // before each call; otherwise the previous call's values would be sent again.
                CMD.Parameters.Clear();
                CMD.Parameters.AddWithValue("@ReceivedBy", ReceivedBy);
                CMD.Parameters.AddWithValue("@ReceivedAmount", ReceivedAmount);
                CMD.Parameters.AddWithValue("@Remarks", Remarks);
                CMD.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                CMD.Parameters.AddWithValue("@RefNo", RefNo);
                CMD.Parameters.AddWithValue("@Currency", Currency);
                // A blank or all-space branch code is left out of the call entirely. A null
                // BranchCode makes Trim throw, which ends in a rollback and -1.
                if(BranchCode.Trim() != "")
                    CMD.Parameters.AddWithValue("@BranchCode", BranchCode);
                //insert the PaymentVoucherId as a out parameter to pass it to the inner/next sp
                CMD.Parameters.AddWithValue("@PaymentVoucherId", 0).Direction = ParameterDirection.Output;

                int Executed = CMD.ExecuteNonQuery();
                // A count below one is treated as failure and ends the save with -1 before
                // anything is committed.
                if (Executed < 1)
                {
                    return -1;
                }
                else
                {
                    //get the id of the voucher and import it to a variable
                    InsertedId = Convert.ToInt32(CMD.Parameters["@PaymentVoucherId"].Value);
                }

                //insert voucher details
                foreach (DataGridViewRow dr in VoucherDetails.Rows)
                {
                    // Each voucher grid row becomes one detail row tagged "VoucherDetails", linked
                    // to the new voucher, with IssuedChequeId set to -1.
                    CMD.CommandText = "InsPaymentVoucherDetails";
                    CMD.Parameters.Clear();
                    CMD.Parameters.AddWithValue("@VoucherID", InsertedId);
                    CMD.Parameters.AddWithValue("@Particulars", dr.Cells["Particulars"].Value.ToString());
                    CMD.Parameters.AddWithValue("@TypeOf", "VoucherDetails");
                    CMD.Parameters.AddWithValue("@Amount", Convert.ToDecimal(dr.Cells["InvoiceAmount"].Value));
                    CMD.Parameters.AddWithValue("@IssuedChequeId", -1);
                    CMD.Parameters.AddWithValue("@InvoiceOrChequeNo", dr.Cells["InvNo"].Value.ToString());

                    // If the date cell is empty or not a date, the conversion throws and the
                    // parameter is left out, so the row is sent without a date argument.
                    try
                    {
                        CMD.Parameters.AddWithValue("@InvOrChequeDate", Convert.ToDateTime(dr.Cells["InvDate"].Value));
                    }
                    catch
                    {
                    }
                    // Each detail insert must affect at least one row; one failure abandons the
                    // whole voucher, header included.
                    Executed = CMD.ExecuteNonQuery();
                    if (Executed < 1)
                    {
                        return -1;
                    }
                }
                // Cheque rows follow the same pattern, tagged "ChequeDetails" and read from the
                // cheque grid's columns.
                foreach (DataGridViewRow dr in ChequeDetails.Rows)
                {
                    CMD.CommandText = "InsPaymentVoucherDetails";
                    CMD.Parameters.Clear();
                    CMD.Parameters.AddWithValue("@VoucherID", InsertedId);
                    CMD.Parameters.AddWithValue("@Particulars", dr.Cells["ChequeDetails"].Value.ToString());
                    CMD.Parameters.AddWithValue("@TypeOf", "ChequeDetails");
                    CMD.Parameters.AddWithValue("@Amount", Convert.ToDecimal(dr.Cells["ChkAmount"].Value));
                    CMD.Parameters.AddWithValue("@IssuedChequeId", -1);
                    CMD.Parameters.AddWithValue("@InvoiceOrChequeNo", dr.Cells["ChkNo"].Value.ToString());
                    
                    try
                    {
                        CMD.Parameters.AddWithValue("@InvOrChequeDate", Convert.ToDateTime(dr.Cells["DateOfCheque"].Value));
                    }
                    catch
                    {
                    }
                    Executed = CMD.ExecuteNonQuery();
                    if (Executed < 1)
                    {
                        return -1;
                    }
                }
                // Commit happens only here, after the header and every detail row have been
                // written.
                TRN.Commit();
                return InsertedId;
            }
            catch
            {
                // Any exception, whether from the database or from reading a grid cell, rolls back
                // everything written so far and falls through to return -1.
                TRN.Rollback();
            }
            return -1;
        }

        /// <summary>
        /// Takes the same grids as InsertPaymentVoucher, except that the cheque grid also needs an
        /// IssuedChqId column.
        /// </summary>
        public long UpdatePaymentVoucher(long PaymentVoucherId,string ReceivedBy, decimal ReceivedAmount, string Remarks, 
            DataGridView VoucherDetails, DataGridView ChequeDetails,DateTime PaymentDate,string RefNo,string Currency,string BranchCode)
        {
            using SqlConnection CN = new SqlConnection(connStr);
            if (CN.State != ConnectionState.Open)
            {
                CN.Open();
            }

            // Disposing the transaction rolls it back when an early return leaves it uncommitted.
            using SqlTransaction TRN = CN.BeginTransaction();
            using SqlCommand CMD = new SqlCommand();
            CMD.Connection = CN;
            CMD.CommandType = CommandType.StoredProcedure;
            CMD.Transaction = TRN;

            long InsertedId;
            try
            {
                CMD.CommandText = "UpdatePaymentVoucher";
                CMD.Parameters.Clear();
                CMD.Parameters.AddWithValue("@PaymentVoucherId", PaymentVoucherId);
                CMD.Parameters.AddWithValue("@ReceivedBy", ReceivedBy);
                CMD.Parameters.AddWithValue("@ReceivedAmount", ReceivedAmount);
                CMD.Parameters.AddWithValue("@Remarks", Remarks);
                CMD.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                CMD.Parameters.AddWithValue("@Currency", Currency);
                CMD.Parameters.AddWithValue("@RefNo", RefNo);
                if (BranchCode.Trim() != "")
                    CMD.Parameters.AddWithValue("@BranchCode", BranchCode);
                
                int Executed = CMD.ExecuteNonQuery();
                if (Executed < 1)
                {
                    // If the header update reports no affected row, nothing else runs and -1 is
                    // returned.
                    return -1;
                }
                else
                {
                    //get the id of the voucher and import it to a variable
                    InsertedId = PaymentVoucherId;
                }
                /*Now delete the voucher details in the db*/

                CMD.CommandText = "DeletePaymentVoucherDetails";
                // Deleting before reinserting makes rows removed from a grid disappear from the
                // database, and the transaction restores the old rows if a later step fails.
                CMD.Parameters.Clear();
                CMD.Parameters.AddWithValue("@PaymentVoucherId", PaymentVoucherId);
                Executed = CMD.ExecuteNonQuery();
                // A voucher with no detail rows deletes none, which is not a failure.
                if (Executed < 0)
                {
                    return -1;
                }
                //insert voucher details
                foreach (DataGridViewRow dr in VoucherDetails.Rows)
                {
                    CMD.CommandText = "InsPaymentVoucherDetails";
                    CMD.Parameters.Clear();
                    CMD.Parameters.AddWithValue("@VoucherID", InsertedId);
                    CMD.Parameters.AddWithValue("@Particulars", dr.Cells["Particulars"].Value.ToString());
                    CMD.Parameters.AddWithValue("@TypeOf", "VoucherDetails");
                    CMD.Parameters.AddWithValue("@Amount", Convert.ToDecimal(dr.Cells["InvoiceAmount"].Value));
                    CMD.Parameters.AddWithValue("@IssuedChequeId", -1);
                    CMD.Parameters.AddWithValue("@InvoiceOrChequeNo", dr.Cells["InvNo"].Value.ToString());
                    try
                    {
                        CMD.Parameters.AddWithValue("@InvOrChequeDate", Convert.ToDateTime(dr.Cells["InvDate"].Value));
                    }
                    catch
                    {
                    }
                    Executed = CMD.ExecuteNonQuery();
                    if (Executed < 1)
                    {
                        return -1;
                    }
                }
                foreach (DataGridViewRow dr in ChequeDetails.Rows)
                {
                    CMD.CommandText = "InsPaymentVoucherDetails";
                    CMD.Parameters.Clear();
                    CMD.Parameters.AddWithValue("@VoucherID", InsertedId);
                    CMD.Parameters.AddWithValue("@Particulars", dr.Cells["ChequeDetails"].Value.ToString());
                    CMD.Parameters.AddWithValue("@TypeOf", "ChequeDetails");
                    CMD.Parameters.AddWithValue("@Amount", Convert.ToDecimal(dr.Cells["ChkAmount"].Value));
                    // Unlike InsertPaymentVoucher, cheque lines keep the IssuedChqId from the grid
                    // and pass the raw cell value.
                    CMD.Parameters.AddWithValue("@IssuedChequeId", dr.Cells["IssuedChqId"].Value);
                    CMD.Parameters.AddWithValue("@InvoiceOrChequeNo", dr.Cells["ChkNo"].Value.ToString());

                    try
                    {
                        CMD.Parameters.AddWithValue("@InvOrChequeDate", Convert.ToDateTime(dr.Cells["DateOfCheque"].Value));
                    }
                    catch
                    {
                    }
                    Executed = CMD.ExecuteNonQuery();
                    if (Executed < 1)
                    {
                        return -1;
                    }
                }
                // Commits only after the header update, the delete and every reinsert have
                // succeeded.
                TRN.Commit();
                return InsertedId;
            }
            catch
            {
                TRN.Rollback();
            }
            return -1;
        }

        public long NextVoucherNo()
        {
            try
            {
                // A maximum of 41 gives 42, and a null maximum converts to 0 and gives 1.
                return Convert.ToInt64(objPaymentVoucher.getMaxVoucherNo()) + 1;
            }
            catch
            {
                // Any failure reading the maximum returns 0 instead of throwing.
                return 0;
            }
            
        }
        #endregion
    }
}
