/*
 * Registers the Web API configuration once, when the application starts.
 */
using System.Web;
using System.Web.Http;
using System.Web.Security;
using System.Web.SessionState;
using System.Security.Principal;

namespace WebApplication2
{
    public class WebApiApplication : System.Web.HttpApplication
    {

        protected void Application_Start()
        {
            // WebApiConfig.Register supplies the attribute routes and the api/{controller}/{id}
            // route.
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
        
    }
}
