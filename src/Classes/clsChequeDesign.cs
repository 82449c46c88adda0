/*
 * Holds the layout of one printable cheque design and moves it to and from the database through
 * typed table adapters, along with currency and bank lookups. The properties carry the page size,
 * a left/top pair and a font string for each printed field, a background image and flags. Insert
 * and edit send all of them in one call, while reading by name, deleting and the currency lookups
 * take only a name or a symbol. Callers fill the properties first, because the write methods read
 * them directly.
 */
using System;
using System.Data;

namespace ChequePrinter.Classes
{
    class clsChequeDesign
    {
        //variables
        private dsCPSTableAdapters.tblSavedChequeTypesTableAdapter objChequeDesign = new dsCPSTableAdapters.tblSavedChequeTypesTableAdapter();
        private dsCPSTableAdapters.tblCurrencyTableAdapter objCurrencyList = new dsCPSTableAdapters.tblCurrencyTableAdapter();
        private dsCPSTableAdapters.tblBankNamesTableAdapter objBank = new dsCPSTableAdapters.tblBankNamesTableAdapter();

        //properties
        public string DesignName { get; set; }

        public decimal ChequeWidth { get; set; }

        public decimal ChequeHeight { get; set; }

        public int ToWhomLeft { get; set; }

        public int ToWhomTop { get; set; }

        public string ToWhomFont { get; set; }

        public int ChequeDateLeft { get; set; }

        public int ChequeDateTop { get; set; }

        public string ChequeDateFont { get; set; }

        public int ChequeAmountLeft { get; set; }

        public int ChequeAmountTop { get; set; }

        /// <summary>
        /// Position of the fractional part of the amount, kept apart from the ChequeAmountLeft/Top
        /// pair.
        /// </summary>
        public int FractionsLeft { get; set; }

        public int FractionsTop { get; set; }

        public string ChequeAmountFont { get; set; }

        public int AmountInFigLeft { get; set; }

        public int AmountInFigTop { get; set; }

        /// <summary>
        /// Position of a second line for AmountInFig, held beside the first line's pair.
        /// </summary>
        public int AmountInFigSecLineLeft { get; set; }

        public int AmountInFigSecLineTop { get; set; }

        public string AmountInFigureFont { get; set; }

        public int OtherDataLeft { get; set; }

        public int OtherDataTop { get; set; }

        /// <summary>
        /// Held as an int rather than a bool and passed to the adapter as it is.
        /// </summary>
        public int IsSeperateFraction { get; set; }

        public string OtherDataFont { get; set; }

        public string DateSeperator { get; set; }

        public byte[] ChequeImage { get; set; }

        public string Bankname { get; set; }

        public bool IsActive { get; set; }

        public bool SplitDateDigits { get; set; }
        //functions
        public DataTable getDesignedCheques()
        {
            return objChequeDesign.GetData();
        }
        public DataTable getActiveDesignedCheques()
        {
            return objChequeDesign.GetActiveData();
        }

        public DataTable getDesignedByDesignName()
        {
            // Reads the DesignName property, so that property must be set before this call.
            return objChequeDesign.GetDataByDesignName(DesignName);
        }

        public DataTable getCurrencyList()
        {
            return objCurrencyList.GetData();
        }

        public string getCurrencyByCheque(string ChequeDesignName)
        {
            try
            {
                // An empty result table makes Rows[0] throw, and that exception, like any other
                // here, falls through to the catch.
                return objBank.GetBankByCheque(ChequeDesignName).Rows[0]["CurrencySymbol"].ToString();
            }
            catch
            {
                // The configured default currency is returned whenever the currency for the
                // design's bank can't be read.
                return Properties.Settings.Default.DefaultCurrency;
            }
        }

        public int getDecimalPlaces(string CurrencySymbol)
        {
            return Convert.ToInt32(objCurrencyList.getDecimalPlaces(CurrencySymbol));
        }
        public int InsertChequeDesign()
        {
            try
            {
                return Convert.ToInt32(objChequeDesign.insertChequeDesign(DesignName, ChequeWidth, ChequeHeight, ToWhomLeft, ToWhomTop,
                    ToWhomFont, ChequeDateLeft, ChequeDateTop, ChequeDateFont, DateSeperator, ChequeAmountLeft, ChequeAmountTop, ChequeAmountFont, FractionsLeft, FractionsTop,
                    AmountInFigLeft, AmountInFigTop, AmountInFigureFont, AmountInFigSecLineLeft, AmountInFigSecLineTop, OtherDataLeft, OtherDataTop, OtherDataFont, ChequeImage,
                    IsSeperateFraction, Bankname, IsActive, SplitDateDigits));
            }
            catch
            {
                // Any exception becomes -6 instead of being thrown, so callers must test the
                // return value.
                return -6;
            }
        }

        public int EditChequeDesign()
        {
            // Unlike InsertChequeDesign, this has no catch, so adapter exceptions reach the
            // caller.
            return Convert.ToInt32(objChequeDesign.EditChequeDesign(DesignName, ChequeWidth, ChequeHeight, ToWhomLeft, ToWhomTop,
                    ToWhomFont, ChequeDateLeft, ChequeDateTop, ChequeDateFont, DateSeperator, ChequeAmountLeft, ChequeAmountTop, ChequeAmountFont, FractionsLeft, FractionsTop,
                    AmountInFigLeft, AmountInFigTop, AmountInFigureFont, AmountInFigSecLineLeft, AmountInFigSecLineTop, OtherDataLeft, OtherDataTop, OtherDataFont, ChequeImage,
                    IsSeperateFraction, Bankname, IsActive, SplitDateDigits));
        }

        public int DeleteChequeDesign()
        {
            // Only DesignName is sent.
            return Convert.ToInt32(objChequeDesign.DeleteChequeDesign(DesignName));
        }
    }
}
