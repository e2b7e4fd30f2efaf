/*
 * Exercises the running services from outside: a WCF client proxy over net.tcp to the Hoster, and
 * HTTP posts to the ASMX web service. For application/json the web service answers with JSON
 * wrapped in "d"; for a form post it answers with an XML string element. One test also calls
 * WebService1 in-process to check that it recovers after its shared channel fails.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Transactions;
using WebApplication1;
using WebApplication1.ServiceReference1;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Against the running Hoster (net.tcp://localhost:8733/Service) and the web host (http://127.0.0.1:8080/).
    /// </summary>
    public class HostedTests
    {
        static ServiceClient NewClient()
        {
            // Each test gets its own opened proxy, using a binding without security.
            var client = new ServiceClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://localhost:8733/Service"));
            client.Open();
            // Mono's ChannelFactory leaves an ambient transaction on the thread that opens it; cleared, so
            // that SqlConnections opened later on this thread do not enlist in it.
            Transaction.Current = null;
            return client;
        }

        static string Post(string method, string contentType, string body)
        {
            using (var web = new WebClient())
            {
                web.Encoding = Encoding.UTF8;
                web.Headers[HttpRequestHeader.ContentType] = contentType;
                // The last path segment names the web method. The body is sent as UTF-8 with the
                // given content type.
                return web.UploadString("http://127.0.0.1:8080/WebService1.asmx/" + method, body);
            }
        }

        [Fact]
        public void ProxyInitAnswersEmpty()
        {
            Assert.Equal("", NewClient().Init());
        }

        [Fact]
        public void ProxyAsynAndAddAnswer()
        {
            var client = NewClient();
            Assert.Equal("Asyn", client.Asyn());
            Assert.Equal("Add", client.Add());
        }

        [Fact]
        public void ProxyBeginEndAndAsyncEventCarryTheResult()
        {
            var client = NewClient();
            // BeginAdd is called with no callback and no state, and EndAdd waits for the result.
            Assert.Equal("Add", client.EndAdd(client.BeginAdd(null, null)));

            string result = null;
            var done = new ManualResetEventSlim();
            client.InitCompleted += (sender, e) => { result = e.Result; done.Set(); };
            client.InitAsync();
            // A 30-second limit makes a lost completion event fail the test instead of hanging it.
            Assert.True(done.Wait(30000));
            Assert.Equal("", result);
        }

        [Fact]
        public void WebServiceInitAnswersJson()
        {
            Assert.Equal("{\"d\":\"\"}", Post("Init", "application/json", "{}"));
        }

        [Fact]
        public void WebServiceAddAnswersJsonAndForm()
        {
            Assert.Equal("{\"d\":\"Add\"}", Post("Add", "application/json", "{}"));
            Assert.Contains("<string xmlns=\"http://tempuri.org/\">Add</string>", Post("Add", "application/x-www-form-urlencoded", ""));
        }

        [Fact]
        public void WebServiceOpensANewSessionAfterAFailedCall()
        {
            Assert.Equal("", new WebService1().Init());
            // The shared channel breaks, as when the Hoster restarts.
            Client.service.Abort();
            Assert.ThrowsAny<Exception>(() => new WebService1().Init());
            Assert.Equal("", new WebService1().Init());
            // Cleared as in NewClient, so the ambient transaction does not reach later tests on
            // this thread.
            Transaction.Current = null;
        }

        [Fact]
        public void WebServiceReadAnswersJson()
        {
            Assert.Equal("{\"d\":\"Asyn\"}", Post("Read", "application/json", "{}"));
        }
    }
}
