/*
 * Returns the caller's Api_Rs2 rows whose name starts with str, sorted by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using WebApplication2.Models;
using System.Web.Http.Description;
using System.Data.SqlClient;
using System.Data;

namespace WebApplication2.Controllers
{
    public class SrchController : ApiController
    {
        public IHttpActionResult GetSersh(string str, string usr, string pw)
        {
            Brilalix6Entities db = new Brilalix6Entities();
            Class1 Tweet = new Class1();
            db.Database.Connection.ConnectionString = Tweet.CTR(usr, pw);
            List<Api_Rs2> TW = db.Api_Rs2.ToList<Api_Rs2>();
            // ToList has already loaded every row, so the context can be disposed before filtering
            // in memory.
            db.Dispose();
            // A null str skips the filter and returns all rows. StartsWith(string) compares using
            // the current culture.
            if (str != null)
            TW = TW.Where(x => x.NM_ACC.StartsWith(str) || str == null).ToList();
            TW = TW.OrderBy(x => x.NM_ACC).ToList();
            return Ok(TW);
        }
    }
}
