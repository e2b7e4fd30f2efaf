/*
 * Hosts the WCF Service in a console process and keeps it running until console input arrives.
 */
using System;
using System.ServiceModel;
using Services;

namespace Hoster
{
    class Program
    {
        static void Main(string[] args)
        {
            using (var host = new ServiceHost(typeof(Service)))
            {
                host.Opened += (sender, e) =>
                {
                    Console.WriteLine("服务已启动，按任意键终止");
                };
                host.Open();
                // Blocking here keeps the host open; leaving the using block disposes it.
                Console.Read();
            }
        }
    }
}
