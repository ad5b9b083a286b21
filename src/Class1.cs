/*
 * Maps a login to a per-user database and runs balance queries against it. Getstr looks the login
 * up in a fixed catalog and returns that user's database name. CTR turns that name into a
 * connection string, or rejects the request with HTTP 401. GETVAL and RASED_TYPEE each read only
 * the first column of the first row and convert it to decimal, treating NULL or no row as 0. Every
 * CTR call repeats the login lookup, so each request that uses it queries the catalog again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;

namespace WebApplication2
{
    public class Class1
    {
        public static string DB = "";
        /// <summary>
        /// Getstr returns an empty string both for an unknown login and for a stored NULL database
        /// name, so both end in the 401 exception. Any other name is spliced into a fixed server,
        /// port and account.
        /// </summary>
        public string CTR(string usr, string pw)
        {
            string DB = Getstr(usr, pw);
            if (DB == "")
                throw new System.Web.Http.HttpResponseException(System.Net.HttpStatusCode.Unauthorized);
            string conn = "Data Source=" + System.Configuration.ConfigurationManager.AppSettings["SqlServer"] + ",24500;Initial Catalog=" + DB + @";Persist Security Info=True;User ID=<db-user>;Password=<db-password>";
            return conn;
        }
        /// <summary>
        /// Runs S_QL on the user's database and returns the first cell. A numeric cell such as 42.5
        /// comes back as 42.5, and a non-numeric one makes Convert.ToDecimal throw.
        /// </summary>
        public decimal GETVAL(string S_QL, string usr, string pw)
        {
            object tmp = 0;

            SqlConnection CNR = new SqlConnection();
            CNR.ConnectionString = CTR(usr, pw);
            CNR.Open();

            SqlCommand cmd = new SqlCommand(S_QL, CNR);
            SqlDataReader READBOOKS = cmd.ExecuteReader();
            if (READBOOKS.FieldCount > 0 && READBOOKS.Read())
            {
                if (READBOOKS.GetValue(0) == DBNull.Value)
                    tmp = 0;
                else
                    tmp = READBOOKS.GetValue(0);
            }
            READBOOKS.Close();
            CNR.Close();
            return Convert.ToDecimal(tmp);
        }
        public string Getstr(string usr, string pw)
        {
            object tmp = "";

            using (SqlConnection CNR = new SqlConnection())
            {
                CNR.ConnectionString = "Data Source=" + System.Configuration.ConfigurationManager.AppSettings["SqlServer"] + @",24500;Initial Catalog=Brilalix;Persist Security Info=True;User ID=<db-user>;Password=<db-password>";
                CNR.Open();

                SqlCommand cmd = new SqlCommand("SELECT   D_atabase FROM  U_ser WHERE  (LOGNAME = @usr) AND (LOGPSW = @pw)", CNR);
                // Null arguments become empty strings, so each parameter always carries a value.
                cmd.Parameters.AddWithValue("@usr", usr ?? "");
                cmd.Parameters.AddWithValue("@pw", pw ?? "");
                SqlDataReader READBOOKS = cmd.ExecuteReader();
                if (READBOOKS.FieldCount > 0 && READBOOKS.Read())
                {
                    if (READBOOKS.GetValue(0) == DBNull.Value)
                        tmp = "";
                    else
                        tmp = READBOOKS.GetValue(0);
                }
                READBOOKS.Close();
                CNR.Close();
            }
            return Convert.ToString(tmp);
        }

        /// <summary>
        /// Adds two signed totals over the one connection string F_CN: the VW4 rows whose CAS2
        /// equals SEQ, and the VW5 rows whose CAS2 equals FR. TBIA 0 sums MADIN minus DAIN, and 1
        /// sums DAIN minus MADIN; callers must pass 0 or 1, since no other value sets the select
        /// list. Example: SEQ 12, TBIA 0, a VW4 total of 150 and a VW5 total of -40 give 110.
        /// </summary>
        public decimal RASED_TYPEE(int SEQ, int TBIA, int FR, string F_CN)
        {
            string tz = "CAS2";
            string sls = "";


            string vw = "VW4";
            switch (TBIA)
            {
                case 0:
                    sls = "SUM(" + vw + ".MADIN - " + vw + ".DAIN) AS RSED";
                    break;
                case 1:
                    sls = "SUM(" + vw + ".DAIN - " + vw + ".MADIN) AS RSED";
                    break;
            }

            string s_th = "SELECT " + sls + " FROM   " + vw + "   WHERE     " + vw + "." + tz + " =" + SEQ.ToString();

            SqlConnection CNR = new SqlConnection();
            CNR.ConnectionString = F_CN;
            CNR.Open();
            object tmp = 0;

            SqlCommand cmd = new SqlCommand(s_th, CNR);

            SqlDataReader READBOOKS = cmd.ExecuteReader();
            if (READBOOKS.FieldCount > 0)
            {
                // A SUM with no GROUP BY always yields one row, so Read succeeds. That row holds
                // NULL when nothing matched, which maps to 0.
                READBOOKS.Read();
                if (READBOOKS.GetValue(0) == DBNull.Value)
                {
                    tmp = 0;
                }
                else
                {
                    tmp = READBOOKS.GetValue(0);
                }
            }
            else
            {
                tmp = 0;
            }
            READBOOKS.Close();

            vw = "VW5";
            switch (TBIA)
            {
                case 0:
                    sls = "SUM(" + vw + ".MADIN - " + vw + ".DAIN) AS RSED";
                    break;
                case 1:
                    sls = "SUM(" + vw + ".DAIN - " + vw + ".MADIN) AS RSED";
                    break;
            }

            s_th = "SELECT " + sls + " FROM   " + vw + "   WHERE     " + vw + "." + tz + " =" + FR.ToString();
            object tmp1 = 0;


            // The first reader was closed above, which lets this second command run on the same
            // open connection.
            cmd = new SqlCommand(s_th, CNR);

            READBOOKS = cmd.ExecuteReader();
            if (READBOOKS.FieldCount > 0)
            {
                READBOOKS.Read();
                if (READBOOKS.GetValue(0) == DBNull.Value)
                {
                    tmp1 = 0;
                }
                else
                {
                    tmp1 = READBOOKS.GetValue(0);
                }
            }
            else
            {
                tmp1 = 0;
            }
            READBOOKS.Close();
            CNR.Close();

            return Convert.ToDecimal(tmp) + Convert.ToDecimal(tmp1);
        }

    }
}
