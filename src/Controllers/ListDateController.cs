/*
 * Lists recent journal lines for one account (C_ACC) from the caller's database, shaped like
 * Api_Rs3.
 */
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace WebApplication2.Controllers
{
    public class ListDateController : ApiController
    {
        [HttpGet]
        public System.Data.DataTable GetListDate(int C_ACC, int FN,string usr, string pw)
        {
            Class1 Tweet = new Class1();
            SqlConnection Cnn = new SqlConnection(Tweet.CTR(usr, pw));
            DataSet ds = new DataSet();
            SqlDataAdapter olda;
           

            string mySql ="";
            // FN 1 returns the 30 newest VW2 lines with the amount rounded to one decimal. Any
            // other FN returns VW4 lines from the last two days. Each line shows whichever of
            // MADIN or DAIN applies, with a label chosen by MADIN > 0.
            if (FN == 1)
                mySql = "SELECT TOP(30) DALEL_ACC, SEQ_B, CONVERT(DATE, DATE_KID, 102) AS Date1, BIAN, ROUND(CASE WHEN(MADIN > 0) THEN MADIN ELSE DAIN END , 1) AS R_s, " +
                            "CASE WHEN(MADIN > 0) THEN 'عليه' ELSE 'له' END AS Cas FROM            VW2 WHERE(DALEL_ACC = " + C_ACC.ToString() + ")  ORDER BY DATE_KID DESC, SEQ_B DESC";
            else
                mySql = "SELECT   DALEL_ACC, SEQ_B, CONVERT(DATE, DATE_KID, 102) AS Date1, BIAN, CASE WHEN(MADIN > 0) THEN MADIN ELSE DAIN END AS R_s, " +
                          "CASE WHEN(MADIN > 0) THEN 'خروج' ELSE 'دخول' END AS Cas FROM            VW4 WHERE(DALEL_ACC = " + C_ACC.ToString() + ") AND (DATE_KID >= DATEADD(Day, - 2, GETDATE()))" +
                          " ORDER BY DATE_KID DESC, SEQ_B DESC";

            olda = new SqlDataAdapter(mySql, Cnn);
            olda.FillSchema(ds, SchemaType.Source, "Api_Rs3");
            
            Cnn.Open();
            olda.Fill(ds, "Api_Rs3");
            Cnn.Close();
            // FN 2 appends VW5 lines from the same two days to the same table, using the other
            // pair of labels. Each query is sorted by itself, so VW4 lines come first and the
            // order does not run across both sets.
            if (FN == 2)
            {
                mySql = "SELECT   DALEL_ACC, SEQ_B, CONVERT(DATE, DATE_KID, 102) AS Date1, BIAN, CASE WHEN(MADIN > 0) THEN MADIN ELSE DAIN END AS R_s, " +
                       "CASE WHEN(MADIN > 0) THEN 'عليه' ELSE 'له' END AS Cas FROM            VW5 WHERE(DALEL_ACC = " + C_ACC.ToString() + ") AND (DATE_KID >= DATEADD(Day, - 2, GETDATE()))" +
                       " ORDER BY DATE_KID DESC, SEQ_B DESC";
                // Reusing the adapter with new command text keeps the schema and fills into the
                // existing Api_Rs3 table.
                olda.SelectCommand.CommandText = mySql;
                Cnn.Open();
                olda.Fill(ds, "Api_Rs3");
                Cnn.Close();

            }
            return ds.Tables["Api_Rs3"];
        }

    
    }
}
