/*
 * Loads the company's name, address, phone number and amount-to-words format from the first row of
 * tblCompanyDetails with a plain SQL query. It returns a new clsCompany, or null when the read
 * fails.
 */
using System.Data;
using System.Data.SqlClient;
namespace ChequePrinter.Classes
{
    class clsCompany
    {
        #region Properties

        public string CompanyName { get; set; }

        public string Address { get; set; }

        public string PhoneNo { get; set; }

        public string AmountToWordsFormat { get; set; }

        #endregion

        #region Functions

        public static clsCompany SelectCompany()
        {
            SqlConnection Connection = new SqlConnection(Properties.Settings.Default.dbChequePrinterConnectionString);
            // The connection opens before the try, so a connection failure is thrown to the caller
            // instead of becoming null.
            Connection.Open();
            string SqlStr = "SELECT * FROM tblCompanyDetails";
            SqlDataAdapter adapter = new SqlDataAdapter(SqlStr, Connection);
            DataSet DSet = new DataSet();
            try
            {
                adapter.Fill(DSet, "Details");

                // An empty table makes Rows[0] throw, and the catch turns that into a null result.
                DataRow dr = DSet.Tables["Details"].Rows[0];
                clsCompany aClass = new clsCompany();
                if (dr != null)
                {
                    aClass.CompanyName = dr["CompanyName"].ToString();
                    aClass.Address = dr["Address"].ToString();
                    aClass.PhoneNo = dr["PhoneNo"].ToString();
                    aClass.AmountToWordsFormat = dr["AmountToWordsFormat"].ToString();
                }
                return aClass;
            }
            catch
            {
                return null;
            }
            finally
            {
                // Runs after success and failure alike, releasing the data set, the adapter and
                // the connection.
                DSet.Dispose();
                adapter.Dispose();
                Connection.Close();
                Connection.Dispose();
            }
        }
        #endregion

    }
}
