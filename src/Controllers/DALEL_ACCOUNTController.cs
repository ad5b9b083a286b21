/*
 * Creates or renames DALEL_ACCOUNT rows through ACCOUNT_4Entities1, returning the number of rows
 * saved.
 */
using System.Data.SqlClient;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using WebApplication2.Models;

namespace WebApplication2.Controllers
{
    public class DALEL_ACCOUNTController : ApiController
    {
        ACCOUNT_4Entities1 db = new ACCOUNT_4Entities1();
        [HttpPost]
        public int post(DALEL_ACCOUNT s)
        {
            db.DALEL_ACCOUNT.Add(s);
            return db.SaveChanges();
        }

        /// <summary>
        /// Looks the row up by SEQ and copies only NM_ACC and NO_ACC; every other posted field is
        /// ignored. If no row has that SEQ, Find yields null and the next line throws.
        /// </summary>
        [HttpPut]
        public int put(DALEL_ACCOUNT s)
        {
            DALEL_ACCOUNT SER = db.DALEL_ACCOUNT.Find(s.SEQ);
            SER.NM_ACC = s.NM_ACC;
            SER.NO_ACC = s.NO_ACC;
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
