/*
 * Static strings shared across the application: the logged-in user and role, company contact
 * details, and the caption the message helpers use.
 */
using System;
using System.Windows.Forms;

namespace ChequePrinter.Actions
{
    class dbVars
    {
        public static String loginUser,loginUserRole;
        public static String CompanyName, CompanyAddress, CompanyPhone, CompanyFax, CompanyMobile;

        public static String MsgCaption = "Realestate Management";
    }
}
