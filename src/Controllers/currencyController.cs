/*
 * Builds a balance list of currency accounts in the shape of Api_Rs2. Each DALEL_ACCOUNT row
 * joined to TYPEE is passed to RASED_TYPEE, which adds its VW4 total for SEQ to its VW5 total for
 * FR. Only non-zero results become rows. The Api_Rs2 table gets its schema only, so every returned
 * row is built here.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using WebApplication2.Models;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace WebApplication2.Controllers
{
    public class currencyController : ApiController
    {
        public System.Data.DataTable Getcurrency(string usr, string pw)
        {
            Class1 Tweet = new Class1();
            SqlConnection Cnn = new SqlConnection(Tweet.CTR(usr, pw));
            DataSet ds = new DataSet();
            SqlDataAdapter olda;

            string mySql = "SELECT        DALEL_ACCOUNT.*, TYPEE.FR " +
                             "FROM            DALEL_ACCOUNT INNER JOIN " +
                             "             TYPEE ON DALEL_ACCOUNT.SEQ = TYPEE.NUMBR ";
            olda = new SqlDataAdapter(mySql, Cnn);
            olda.FillSchema(ds, SchemaType.Source, "DALEL_ACCOUNT");
            SqlDataAdapter olda1 = new SqlDataAdapter(" SELECT      *  FROM       Api_Rs2", Cnn);
            olda1.FillSchema(ds, SchemaType.Source, "Api_Rs2");
            
            // FillSchema can mark these columns read-only, and writing to them below would then
            // throw. DataTable column lookup ignores case when no exact match exists, so "R_S"
            // finds "R_s".
            ds.Tables["Api_Rs2"].Columns["R_S"].ReadOnly = false;
            ds.Tables["Api_Rs2"].Columns["Cas"].ReadOnly = false;
            Cnn.Open();
            olda.Fill(ds, "DALEL_ACCOUNT");
            Cnn.Close();
            DataView MyView = new DataView();
            MyView.Table = ds.Tables["DALEL_ACCOUNT"];
            for (int i = 0; i < MyView.Count; i++)
            {
                decimal RSED;
                // TBIA must be 0 or 1 for RASED_TYPEE's query. Each iteration calls CTR again,
                // which repeats the login lookup, and RASED_TYPEE opens its own connection.
                RSED = Tweet.RASED_TYPEE(Convert.ToInt32(MyView[i]["SEQ"]), Convert.ToInt32(MyView[i]["TBIA"]), Convert.ToInt32(MyView[i]["FR"]), Tweet.CTR(usr, pw));
                if (RSED != 0)
                {
                    DataTable dt = ds.Tables["Api_Rs2"];
                    DataView dv = dt.DefaultView;
                    DataRowView drv = dv.AddNew();
                    drv["SEQ"] = Convert.ToInt32(MyView[i]["SEQ"]);
                    drv["NM_ACC"] = Convert.ToString(MyView[i]["NM_ACC"]);
                    drv["TBIA"] = Convert.ToInt32(MyView[i]["TBIA"]);
                    // Stores the magnitude and moves the sign into Cas: RSED -75 becomes R_S 75
                    // with the negative label, and 75 becomes 75 with the positive one.
                    if (RSED < 0)
                    {
                        drv["R_S"] = (RSED * -1);
                        drv["Cas"] = "له";
                    }
                    else
                    {
                        drv["R_S"] = RSED;
                        drv["Cas"] = "عليه";
                    
                    }
                    // EndEdit commits the new row from AddNew into the table; TEL is left unset.
                    drv.EndEdit();
                }


            }
            return ds.Tables["Api_Rs2"];


        }

       
    }
}
