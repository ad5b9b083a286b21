/*
 * Runs the stored procedure Get_Rased for one id on the caller's database and returns its first
 * cell as a decimal.
 */
using System;
using System.Data.SqlClient;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace WebApplication2.Controllers
{
    public class Get_RasedController : ApiController
    {
        [HttpGet]
        public decimal Gets(int id, string usr, string pw)
        {                 
            Class1 Tweet = new Class1();
            SqlConnection CNR = new SqlConnection();
            CNR.ConnectionString = Tweet.CTR(usr, pw);
            object tmp = 0;
                CNR.Open();
                // With the default route, a request such as api/Get_Rased/5 binds id 5. Being an
                // int, id adds only digits to the command text.
                SqlCommand cmd = new SqlCommand("Exec Get_Rased " + id.ToString(), CNR);

                SqlDataReader READBOOKS = cmd.ExecuteReader();
                if (READBOOKS.FieldCount > 0 && READBOOKS.Read())
                {
                    // A missing row or NULL cell leaves tmp at 0, so the result is 0.
                    if (READBOOKS.GetValue(0) != DBNull.Value)
                        tmp = READBOOKS.GetValue(0);


                }

                READBOOKS.Close();
                CNR.Close();
            
            return Convert.ToDecimal(tmp);
        }
        
    }
}
