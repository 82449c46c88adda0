/*
 * Wraps typed table adapters for bank deposit records. The public properties describe one deposit,
 * and the write methods send those properties to a single adapter. The read methods pass date
 * ranges and bank names to two query adapters and return their tables. Callers set the properties
 * before calling a write method, and nothing here checks them.
 */
using System;
using System.Data;

namespace ChequePrinter.Classes
{
    class clsBankDepositsRecords
    {
        //variables
        private dsCPSTableAdapters.tblDepositInBankTableAdapter objDepositsInBank = new dsCPSTableAdapters.tblDepositInBankTableAdapter();
        private dsCPSTableAdapters.getDateWiseBankDepositDetailsTableAdapter objDateWiseDeposit = new dsCPSTableAdapters.getDateWiseBankDepositDetailsTableAdapter();
        dsCPSTableAdapters.GetBankTransactionSummaryTableAdapter objBankTransactions = new dsCPSTableAdapters.GetBankTransactionSummaryTableAdapter();

        //properties
        public string ReferenceNo { get; set; }

        public decimal Amount { get; set; }

        public string Currency { get; set; }

        public string DepositedBank { get; set; }

        public DateTime TransDate { get; set; }

        public string Remarks { get; set; }

        public int ID { get; set; }

        //funcitons
        public int InserBankDeposits()
        {
            // Sends every property except ID. The adapter's result goes through Convert.ToInt32,
            // so a null result becomes 0.
            return Convert.ToInt32(objDepositsInBank.InsertBankDepositDetails(ReferenceNo, Amount, Currency, DepositedBank, TransDate, Remarks));
        }

        public int UpdateBankDeposits()
        {
            // ID selects the record, and the other properties replace its stored values.
            return Convert.ToInt32(objDepositsInBank.UpdateBankDepositDetails(ID, ReferenceNo, Amount, Currency, DepositedBank, TransDate, Remarks));
        }

        public int DeleteBankDeposits()
        {
            // Only ID is read, so the other properties may be left unset.
            return Convert.ToInt32(objDepositsInBank.DeleteBankDepositDetails(ID));
        }

        public DataTable getBankDepositsBetweenDates(DateTime StartDate, DateTime Enddate)
        {
            return objDateWiseDeposit.GetDatawiseBankDeposits(StartDate, Enddate);
        }

        public DataTable getDepositsBetweenDatesByBank(DateTime StartDate, DateTime Enddate, string BankName)
        {
            return objDateWiseDeposit.getDateWiseDepositDetailsByBank(StartDate, Enddate, BankName);
        }

        public DataTable getBankTransactionSummary(DateTime StartDate, DateTime EndDate)
        {
            return objBankTransactions.GetBankTransactionSummary(StartDate, EndDate);
        }

        public DataTable getTransactionSummaryByBank(DateTime StartDate, DateTime EndDate, string BankName)
        {
            return objBankTransactions.GetTransactionSummaryByBank(StartDate, EndDate, BankName);
        }
    }

}
