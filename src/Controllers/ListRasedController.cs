/*
 * Returns the non-zero balances of the accounts in one group, shaped like Api_Rs2. C_ACC picks
 * which column of the C_ACC table an account's CAS1 must match. Each query groups by account, sums
 * MADIN minus DAIN, drops zero totals and sorts by name. R_s keeps its sign, and Cas labels
 * positive totals one way and zero-or-negative the other.
 */
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace WebApplication2.Controllers
{
    public class ListRasedController : ApiController
    {
        [HttpGet]
        public System.Data.DataTable GetList_Rased(int C_ACC,string usr, string pw)
        {
            Class1 Tweet = new Class1();

            SqlConnection Cnn = new SqlConnection(Tweet.CTR(usr, pw));
            DataSet ds = new DataSet();
            SqlDataAdapter olda;
            string mySql = "";
            // Only 3, 4, 6, 7 and 9 set a query; any other value leaves mySql empty and there is
            // no SQL to run.
            switch (C_ACC)
            {
                // Matches CAS1 against C_ACC.C3 and sums TFSEL lines.
                case 3:// سلف
                     mySql = "SELECT        DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL, " +
                "SUM(TFSEL.MADIN - TFSEL.DAIN) AS R_s, CASE WHEN SUM(TFSEL.MADIN - TFSEL.DAIN)   > 0 THEN 'عليه' ELSE 'له' END AS Cas " +
                "FROM  DALEL_ACCOUNT INNER JOIN " +
                "  TFSEL ON DALEL_ACCOUNT.SEQ = TFSEL.DALEL_ACC INNER JOIN " +
                "C_ACC ON DALEL_ACCOUNT.CAS1 = C_ACC.C3 " +
                "GROUP BY DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL " +
                "HAVING(SUM(TFSEL.MADIN - TFSEL.DAIN) <> 0) " +
                "ORDER BY DALEL_ACCOUNT.NM_ACC ";
                    break;
                // Same query as case 3 but joined on C_ACC.C4.
                case 4: // دائن متنوع
                      mySql = "SELECT        DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL, " +
                       "SUM(TFSEL.MADIN - TFSEL.DAIN) AS R_s, CASE WHEN SUM(TFSEL.MADIN - TFSEL.DAIN)   > 0 THEN 'عليه' ELSE 'له' END AS Cas " +
                       "FROM  DALEL_ACCOUNT INNER JOIN " +
                       "  TFSEL ON DALEL_ACCOUNT.SEQ = TFSEL.DALEL_ACC INNER JOIN " +
                       "C_ACC ON DALEL_ACCOUNT.CAS1 = C_ACC.C4 " +
                       "GROUP BY DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL " +
                       "HAVING(SUM(TFSEL.MADIN - TFSEL.DAIN) <> 0) " +
                       "ORDER BY DALEL_ACCOUNT.NM_ACC ";
                        break;
                // Same query as case 3 but joined on C_ACC.C6.
                case 6: // مدين متنوع
                      mySql = "SELECT        DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL, " +
                       "SUM(TFSEL.MADIN - TFSEL.DAIN) AS R_s, CASE WHEN SUM(TFSEL.MADIN - TFSEL.DAIN)   > 0 THEN 'عليه' ELSE 'له' END AS Cas " +
                       "FROM  DALEL_ACCOUNT INNER JOIN " +
                       "  TFSEL ON DALEL_ACCOUNT.SEQ = TFSEL.DALEL_ACC INNER JOIN " +
                       "C_ACC ON DALEL_ACCOUNT.CAS1 = C_ACC.C6 " +
                       "GROUP BY DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL " +
                       "HAVING(SUM(TFSEL.MADIN - TFSEL.DAIN) <> 0) " +
                       "ORDER BY DALEL_ACCOUNT.NM_ACC ";
                    break;
                // Same query as case 3 but joined on C_ACC.C7.
                case 7: // عهد
                    mySql = "SELECT        DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL, " +
                     "SUM(TFSEL.MADIN - TFSEL.DAIN) AS R_s, CASE WHEN SUM(TFSEL.MADIN - TFSEL.DAIN)   > 0 THEN 'عليه' ELSE 'له' END AS Cas " +
                     "FROM  DALEL_ACCOUNT INNER JOIN " +
                     "  TFSEL ON DALEL_ACCOUNT.SEQ = TFSEL.DALEL_ACC INNER JOIN " +
                     "C_ACC ON DALEL_ACCOUNT.CAS1 = C_ACC.C7 " +
                     "GROUP BY DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL " +
                     "HAVING(SUM(TFSEL.MADIN - TFSEL.DAIN) <> 0) " +
                     "ORDER BY DALEL_ACCOUNT.NM_ACC ";
                    break;
                // Joins on C_ACC.C9 and sums VW4 instead of TFSEL. Example: an account with MADIN
                // 500 and DAIN 200 gives R_s 300 and the positive label; MADIN 100 and DAIN 250
                // gives -150 and the other label; equal totals are dropped by HAVING.
                case 9: //  اخرى
                    mySql = "SELECT DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL, SUM(VW4.MADIN - VW4.DAIN) AS R_s, " +
                                  "CASE WHEN SUM(VW4.MADIN -VW4.DAIN) > 0 THEN 'عليه' ELSE 'له' END AS Cas " +
                                  "FROM            DALEL_ACCOUNT INNER JOIN " +
                                  "                 C_ACC ON DALEL_ACCOUNT.CAS1 = C_ACC.C9 INNER JOIN " +
                                  "                         VW4 ON DALEL_ACCOUNT.SEQ = VW4.DALEL_ACC " +
                                  "GROUP BY DALEL_ACCOUNT.SEQ, DALEL_ACCOUNT.NM_ACC, DALEL_ACCOUNT.TBIA, DALEL_ACCOUNT.TEL " +
                                  "HAVING(SUM(VW4.MADIN - VW4.DAIN) <> 0) " +
                                  "ORDER BY DALEL_ACCOUNT.NM_ACC ";
                    break;

            }
            olda = new SqlDataAdapter(mySql, Cnn);
            // The table is named Api_Rs2 because its columns match that model: SEQ, NM_ACC, TBIA,
            // TEL, R_s and Cas.
            olda.FillSchema(ds, SchemaType.Source, "Api_Rs2");
            
            Cnn.Open();
            olda.Fill(ds, "Api_Rs2");
            Cnn.Close();
          return ds.Tables["Api_Rs2"];
        }

    }
}
