/*
 * Inserts a posted ASSET_estate through ACCOUNT_4Entities and returns the count of rows
 * SaveChanges wrote; the context lives and is disposed with the controller.
 */
using System.Data.SqlClient;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using WebApplication2.Models;

namespace WebApplication2.Controllers
{
    public class ASSET_stationController : ApiController
    {
        ACCOUNT_4Entities db = new ACCOUNT_4Entities();
        [HttpPost]
        public int post(ASSET_estate s)
        {
            db.ASSET_estate.Add(s);
            return db.SaveChanges();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                db.Dispose();
            base.Dispose(disposing);
        }


    }
}
