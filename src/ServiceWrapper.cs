namespace KactusDiscovery
{
    using System.ServiceModel;
    using System.Xml;

    /// <summary>
    /// Builds the session channel to the application server at host and port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel;

        public ServiceWrapper(string host, string port)
        {
            // The contract requires sessions, which net.tcp gives; the quotas are raised so large
            // data packets fit.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            Channel = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + host + ":" + port + "/")).CreateChannel();
        }
    }
}
