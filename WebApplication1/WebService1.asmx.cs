using System;
using System.Threading;
using System.Web;
using System.Web.Services;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebApplication1.ServiceReference1;

namespace WebApplication1
{
    /// <summary>
    /// ScriptService lets page script call these methods.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class WebService1 : System.Web.Services.WebService
    {
        [WebMethod]
        public string Add()
        {
          return Client.Call(service => service.Add());

        }
        [WebMethod]
        public string Read() 
        { 
          // Read forwards to the remote Asyn operation.
          return Client.Call(service => service.Asyn());
        }
        [WebMethod]
        public string Init()
        {
            return Client.Call(service => service.Init());
        }
    }
    public static class Client
    {
        /// <summary>
        /// One client for the whole app, so every caller shares one WCF session, which the contract
        /// requires. A call that fails replaces it, so that the next call opens a new session.
        /// </summary>
        public static ServiceClient service = new ServiceClient();

        public static string Call(Func<ServiceClient, string> call)
        {
            ServiceClient client = service;
            try
            {
                return call(client);
            }
            catch
            {
                Interlocked.CompareExchange(ref service, new ServiceClient(), client);
                client.Abort();
                throw;
            }
        }
    }
}
