/*
 * Builds a per-type result list in the shape of Api_Rs2. Each TYPEE row is read, and GETVAL sums
 * DAIN minus MADIN over the TFSEL lines of its two accounts, TYP and WHDA. Each non-zero total is
 * added as a row. The Api_Rs2 table gets its schema only, so every returned row is built in the
 * loop.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using WebApplication2.Models;

namespace WebApplication2.Controllers
{
    public class profitsController : ApiController
    {
        public System.Data.DataTable GETprofits(string usr, string pw)
        {
            Class1 Tweet = new Class1();
            SqlConnection Cnn = new SqlConnection(Tweet.CTR(usr, pw));
            DataSet ds = new DataSet();
            SqlDataAdapter olda;

            string mySql = "SELECT        TYPEE.*  FROM            TYPEE";
            olda = new SqlDataAdapter(mySql, Cnn);
            olda.FillSchema(ds, SchemaType.Source, "TYPEE");
            SqlDataAdapter olda1 = new SqlDataAdapter(" SELECT      *  FROM       Api_Rs2", Cnn);
            olda1.FillSchema(ds, SchemaType.Source, "Api_Rs2");
            
            // FillSchema can mark these columns read-only, and writing to them below would then
            // throw.
            ds.Tables["Api_Rs2"].Columns["R_S"].ReadOnly = false;
            ds.Tables["Api_Rs2"].Columns["Cas"].ReadOnly = false;
            Cnn.Open();
            olda.Fill(ds, "TYPEE");
            Cnn.Close();
            DataView MyView = new DataView();
            MyView.Table = ds.Tables["TYPEE"];
            for (int i = 0; i < MyView.Count; i++)
            {
                decimal RSED;
                // A NULL TYP or WHDA makes Convert.ToInt32 throw. Each GETVAL call runs CTR's
                // login lookup and opens its own connection.
                RSED = Tweet.GETVAL("SELECT        SUM(DAIN - MADIN) AS R_s  FROM            TFSEL WHERE        (DALEL_ACC = " + Convert.ToInt32(MyView[i]["TYP"]).ToString() + ") OR " +
                    "      (DALEL_ACC = " + Convert.ToInt32(MyView[i]["WHDA"]).ToString() + ")", usr, pw);
                if (RSED != 0)
                {
                    DataTable dt = ds.Tables["Api_Rs2"];
                    DataView dv = dt.DefaultView;
                    DataRowView drv = dv.AddNew();
                    // NO_Tm and NM_TY stand in the SEQ and NM_ACC columns, and TBIA is always 1
                    // for these rows.
                    drv["SEQ"] = Convert.ToInt32(MyView[i]["NO_Tm"]);
                    drv["NM_ACC"] = Convert.ToString(MyView[i]["NM_TY"]);
                    drv["TBIA"] = 1;
                    // The magnitude goes in R_S and the sign in Cas. Example: TYP with DAIN 900
                    // and MADIN 300, plus WHDA with MADIN 100, gives 500, stored as 500 with "+".
                    if (RSED < 0)
                    {
                        drv["R_S"] = (RSED * -1);
                        drv["Cas"] = "-";
                    }
                    else
                    {
                        drv["R_S"] = RSED;
                        drv["Cas"] = "+";
                    }
                    drv.EndEdit();
                }


            }
            return ds.Tables["Api_Rs2"];
        }

    }
}
