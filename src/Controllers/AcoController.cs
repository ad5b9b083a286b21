/*
 * Returns every Api_Rs2 row from the caller's own database. The context's connection string is
 * replaced per request before the query runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using WebApplication2.Models;

namespace WebApplication2.Controllers
{
    public class AcoController : ApiController
    {
        private Brilalix6Entities db = new Brilalix6Entities();
        [HttpGet]
        public List<Api_Rs2> GetRs(string usr, string pw)
        {
            Class1 Tweet = new Class1();
            // CTR throws 401 for an unknown login, so no query runs in that case.
            db.Database.Connection.ConnectionString = Tweet.CTR(usr, pw);
            
            return db.Api_Rs2.ToList();

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                db.Dispose();
            base.Dispose(disposing);
        }

    }
}
