/*
 * Records that a party has collected an issued cheque, or removes that record, through one table
 * adapter. Both methods catch every exception and return -6, so callers detect failure from the
 * return value rather than from an exception.
 */
using System;
namespace ChequePrinter.Classes
{
    public class clsChequeReceiptRecord
    {
        //variables
        private dsCPSTableAdapters.tblPartyCollectedChequesTableAdapter objCollected = new dsCPSTableAdapters.tblPartyCollectedChequesTableAdapter();

        //functions
        public int InsertPartyCollectedCheques(long ChequeID, string ChequeNo, DateTime ReceiveOn, string ReceiveBy, string Remarks)
        {
            try
            {
                // ChequeID and ChequeNo are both sent as given, and nothing here checks that they
                // match.
                return Convert.ToInt32(objCollected.InsPartyCollectedCheques(ChequeID, ChequeNo, ReceiveOn, ReceiveBy, Remarks));
            }
            catch
            {
                return -6;
            }
        }

        public int RemovePartyCollectedCheque(long ChequeId)
        {
            try
            {
                return Convert.ToInt32(objCollected.RemovePartyCollectedCheques(ChequeId));
            }
            catch
            {
                return -6;
            }
        }
    }
}
