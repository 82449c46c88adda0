/*
 * Verifies a username and password through a table adapter query. On success it loads company
 * details into static properties, which stay readable after the check. Set username and password
 * before calling checkLogin.
 */
using System;
using ChequePrinter.dsCPSTableAdapters;
using System.Data;

namespace ChequePrinter.Classes.Logg
{
    class clsLoginMaster
    {
        public string username { get; set; }
        public string password { get; set; }
        public static string CompanyName { get; set; }
        public static string CompanyAddress { get; set; }
        public static string CompanyPhone { get; set; }

        tblLoginAccountTableAdapter ObjLogin = new tblLoginAccountTableAdapter();
        tblCompanyDetailsTableAdapter objCompany = new tblCompanyDetailsTableAdapter();

        public Boolean checkLogin()
        {
            // The query result is converted to an int, and any positive value counts as a match.
            int i = Convert.ToInt32(ObjLogin.checkLogin(username, password));
            if (i > 0)
            {
                DataTable dt = objCompany.GetData();
                // If no company row exists, login still succeeds and the static company fields
                // keep their earlier values.
                if (dt.Rows.Count > 0)
                {
                    // Only the first company row is read.
                    CompanyName = dt.Rows[0]["CompanyName"].ToString();
                    CompanyAddress = dt.Rows[0]["Address"].ToString();
                    CompanyPhone = dt.Rows[0]["PhoneNo"].ToString();
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
