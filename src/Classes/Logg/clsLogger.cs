/*
 * Static login flags and user name, plus a per-instance SQL connection from the application
 * settings' connection string and an empty command.
 */
using System;
using System.Data.SqlClient;

namespace ChequePrinter.Classes.Logg
{
    public class clsLogger
    {
        public static Boolean LogStatus = false;
        public static String LoginUser = "";

        public SqlConnection cnn = new SqlConnection(Properties.Settings.Default.dbChequePrinterConnectionString);
        public SqlCommand cmd = new SqlCommand();

    }
}
