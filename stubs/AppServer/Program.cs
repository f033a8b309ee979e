// Stands in for the application server: hosts AppService at net.tcp://localhost:PORT/.
namespace AppServer
{
    using KNmRPCCoBD.ServiceReference;
    using System;
    using System.ServiceModel;
    using System.Threading;
    using System.Xml;

    public class Program
    {
        public static void Main(string[] args)
        {
            ServiceHost host = Open(args[0]);
            Console.WriteLine("Listening on " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the host with the same binding settings as ServiceWrapper.
        /// </summary>
        public static ServiceHost Open(string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            ServiceHost host = new ServiceHost(typeof(AppService));
            host.AddServiceEndpoint(typeof(IKNmRPCCoWCF), binding, "net.tcp://localhost:" + port + "/");
            host.Open();
            return host;
        }
    }
}
