/*
 * Returns the U_ser rows matching a login name and password from a fixed catalog.
 */
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace WebApplication2.Controllers
{
    public class DatazomController : ApiController
    {
        [HttpGet]
        public System.Data.DataTable GeData(string usr, string pw)
        {

            SqlConnection CNR = new SqlConnection();
            // Unlike Class1's connection strings, this one names no port.
            CNR.ConnectionString = "Data Source=" + System.Configuration.ConfigurationManager.AppSettings["SqlServer"] + @";Initial Catalog=Brilalix;Persist Security Info=True;User ID=<db-user>;Password=<db-password>";
            DataSet ds = new DataSet();
            SqlDataAdapter BooksDA;

            string mySql = "SELECT   * FROM  U_ser WHERE  (LOGNAME = @usr) AND (LOGPSW = @pw)";

            BooksDA = new SqlDataAdapter(mySql, CNR);
            BooksDA.SelectCommand.Parameters.AddWithValue("@usr", usr ?? "");
            BooksDA.SelectCommand.Parameters.AddWithValue("@pw", pw ?? "");
            // FillSchema runs before Fill so the returned table carries the source's columns and
            // types even when no row matches. A failed login therefore yields an empty table
            // rather than an error.
            BooksDA.FillSchema(ds, SchemaType.Source, "U_ser");
            CNR.Open();
            BooksDA.Fill(ds, "U_ser");
            CNR.Close();
            return ds.Tables["U_ser"];

        }

       


    }
}
