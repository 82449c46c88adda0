/*
 * Records issued cheques and reports on them through typed table adapters. The properties describe
 * one cheque, and insert, update and delete send them to the issued-cheques adapter. Most other
 * methods pass a date range, a bank or a payee straight to a query adapter and return the
 * resulting table: post-dated cheque listings, payment voucher listings, and full, uncleared or
 * cleared cheque details. UpdateChequeStatus alone catches errors and reports the outcome as 1 or
 * -6.
 */
using System;
using System.Data;
namespace ChequePrinter.Classes
{
    class clsChequeIssued
    {
        //variables
        private dsCPSTableAdapters.tblIssuedChequesTableAdapter objIssuedCheques = new dsCPSTableAdapters.tblIssuedChequesTableAdapter();
        private dsCPSTableAdapters.getPDCBetweenDatesTableAdapter objPDCBetweenDates = new dsCPSTableAdapters.getPDCBetweenDatesTableAdapter();
        private dsCPSTableAdapters.getChequeStatusTableAdapter objChequeStatus = new dsCPSTableAdapters.getChequeStatusTableAdapter();
        private dsCPSTableAdapters.tblBankNamesTableAdapter objBank = new dsCPSTableAdapters.tblBankNamesTableAdapter();
        private dsCPSTableAdapters.UpdateChequeStatusTableAdapter objUpdateChequeStatus = new dsCPSTableAdapters.UpdateChequeStatusTableAdapter();
        private dsCPSTableAdapters.tblPaymentVoucherTableAdapter objPaymentVoucher = new dsCPSTableAdapters.tblPaymentVoucherTableAdapter();
        //properties
        public string BankName { get; set; }

        public string IssuedTo { get; set; }

        public decimal ChequeAmount { get; set; }

        public string ChequeNo { get; set; }

        public string ChkBookNo { get; set; }

        public string InvoiceMonth { get; set; }

        public DateTime ChequeDate { get; set; }

        public string Currency { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// Identifies the cheque for UpdateChequeIssue and DeleteChequeIssue; InsertChequeIssue
        /// does not send it.
        /// </summary>
        public long PDCId { get; set; }
        public long PaymentVoucherNo { get; set; }

        public int IsAccPayee { get; set; }

        public long SelChqDetailsID { get; set; }
        //functions

        public int InsertChequeIssue()
        {
            // Sends PaymentVoucherNo and SelChqDetailsID. UpdateChequeIssue does not pass them, so
            // this class cannot change them after the insert.
            return Convert.ToInt32(objIssuedCheques.InsertIssuedCheques(BankName, IssuedTo, ChequeAmount, ChequeNo, ChequeDate, Currency, Remarks, ChkBookNo, InvoiceMonth
                ,PaymentVoucherNo,IsAccPayee, SelChqDetailsID));
        }

        public int UpdateChequeIssue()
        {
            // PDCId selects the cheque; PaymentVoucherNo and SelChqDetailsID are left out.
            return Convert.ToInt32(objIssuedCheques.UpdateIssuedCheques(PDCId,BankName, IssuedTo, ChequeAmount, ChequeNo, ChequeDate, Currency, Remarks, ChkBookNo, InvoiceMonth,
                IsAccPayee));
        }

        public int DeleteChequeIssue()
        {
            // Only PDCId is read.
            return Convert.ToInt32(objIssuedCheques.DeleteIssuedCheque(PDCId));
        }

        public DataTable getPDCBetweenDates(DateTime StartDate,DateTime EndDate)
        {
            // Both dates go through unchanged, so the adapter query decides whether each bound is
            // inclusive.
            return objPDCBetweenDates.GetPDCBetweeDate(StartDate, EndDate);
        }

        public DataTable getActualPDCBetweenDates(DateTime StartDate, DateTime EndDate)
        {
            return objPDCBetweenDates.GetActualPDCBetweeDates(StartDate, EndDate);
        }

        public DataTable getTop20PaymentVoucher()
        {
            // Takes no arguments; the adapter query decides how many rows come back and in what
            // order.
            return objPaymentVoucher.GetLast20Datas();
        }

        public DataTable getPaymentVouchersBetweenDates(DateTime Date1,DateTime Date2)
        {
            return objPaymentVoucher.GetDataBetweenPaymentDates(Date1, Date2);
        }

        public DataTable getPDCByInvoiceMonth(string InvoiceMonth)
        {
            return objPDCBetweenDates.GetDPDCByInvoiceMonth(InvoiceMonth);
        }

        public DataTable getPDCBetweenDatesByBank(DateTime StartDate, DateTime EndDate, string BankName)
        {
            return objPDCBetweenDates.getPDCBetweenDatesByBank(StartDate, EndDate,BankName);
        }

        public DataTable getPDCBetweenDatesByToWhoom(DateTime StartDate, DateTime EndDate, string ToWhoom)
        {
            return objPDCBetweenDates.GetPDCBetweenDatesByToWhoom(StartDate, EndDate, ToWhoom);
        }

        public DataTable getActualPDCBetweenDatesByToWhoom(DateTime StartDate, DateTime EndDate, string ToWhoom)
        {
            return objPDCBetweenDates.GetDActualPDCBetweenDatesbyToWhoom(StartDate, EndDate, ToWhoom);
        }

        public DataTable getFullChequeDetails()
        {
            return objChequeStatus.GetData();
        }

        public DataTable getFullChequeDetailsBetweenDates(DateTime StartDate,DateTime EndDate)
        {
            return objChequeStatus.GetFullChequeDetailsBetweenDates(StartDate, EndDate);
        }

        public DataTable getFullChequeDetailsByBank(string BankName)
        {
            // The cheque-status queries take the bank name before the dates, while the post-dated
            // queries take the dates first. Keep that order when adding similar methods.
            return objChequeStatus.GetFullChequeDetailsByBank(BankName);
        }

        public DataTable getFullChequeDetailsByBankBetweenDates(string BankName, DateTime StartDate, DateTime EndDate)
        {
            return objChequeStatus.GetFullChequeDetailsByBankBetweenDates(BankName, StartDate, EndDate);
        }

        public DataTable getUnclearedChequeDetails()
        {
            // The uncleared and cleared queries mirror the full-detail ones: no filter, a date
            // range, a bank, or a bank plus a date range.
            return objChequeStatus.GetUnclearedCheques();
        }


        public DataTable getUnclearedChequeDetailsBetweenDates(DateTime StartDate, DateTime EndDate)
        {
            return objChequeStatus.GetUnclearedChequesBetweenDates(StartDate, EndDate);
        }


        public DataTable getUnclearedChequeDetailsByBank(string BankName)
        {
            return objChequeStatus.GetUnclearedChequeByBank(BankName);
        }

        public DataTable getUnclearedChequeDetailsByBankBetweenDates(string BankName, DateTime StartDate, DateTime EndDate)
        {
            return objChequeStatus.GetUnclearedChequeByBankBetweenDates(BankName, StartDate, EndDate);
        }


        public DataTable getClearedChequeDetails()
        {
            return objChequeStatus.GetClearedCheques();
        }


        public DataTable getClearedChequeDetailsBetweenDates(DateTime StartDate, DateTime EndDate)
        {
            return objChequeStatus.GetClearedChequesBetweenDates(StartDate, EndDate);
        }


        public DataTable getClearedChequeDetailsByBank(string BankName)
        {
            return objChequeStatus.GetClearedChequeByBank(BankName);
        }

        public DataTable getClearedChequeDetailsByBankBetweenDates(string BankName, DateTime StartDate, DateTime EndDate)
        {
            return objChequeStatus.GetClearedChequeByBankBetweenDates(BankName, StartDate, EndDate);
        }

        public DataTable getBankNamesWithAll()
        {
            // Uses its own instance of the same bank adapter type that clsChequeDesign uses.
            return objBank.GetBankNamesWithAll();
        }

        public int UpdateChequeStatus(long Id, int ChequeStatus)
        {
            try
            {
                // The call's return value is ignored, so 1 only means no exception was thrown, not
                // that a row changed.
                objUpdateChequeStatus.UpdateChequeStatus(Id, ChequeStatus);
                return 1;
            }
            catch
            {
                // Any exception, including a connection failure, becomes -6.
                return -6;
            }
        }
    }
}
