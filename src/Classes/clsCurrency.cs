/*
 * Reads and maintains currency records through one table adapter. The properties describe a
 * currency, and insert, update and delete send them without catching errors, so adapter exceptions
 * reach the caller.
 */
using System;
using System.Data;
namespace ChequePrinter.Classes
{
    class clsCurrency
    {
        //variables
        private dsCPSTableAdapters.tblCurrencyTableAdapter objCurrency = new dsCPSTableAdapters.tblCurrencyTableAdapter();
        public string CurrencySymbol { get; set; }

        public string CurrencyName { get; set; }

        public int DecimalPlaces { get; set; }

        public string DecimalSymbol { get; set; }

        //functions
        public DataTable getAllCurrencyLDetails()
        {
            return objCurrency.GetData();
        }

        public int Ins_Currency()
        {
            return Convert.ToInt32(objCurrency.Insert_Currency(CurrencySymbol,CurrencyName,DecimalPlaces,DecimalSymbol));
        }

        public int Update_Currency()
        {
            return Convert.ToInt32(objCurrency.Update_Currency(CurrencySymbol, CurrencyName, DecimalPlaces, DecimalSymbol));
        }

        public int Delete_Currency()
        {
            // Only CurrencySymbol is sent, so the other properties need not be set.
            return Convert.ToInt32(objCurrency.Del_Currency(CurrencySymbol));
        }
    }
}
