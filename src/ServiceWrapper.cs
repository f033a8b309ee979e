namespace KactusDiscovery
{
    using System.ServiceModel;
    using System.Xml;

    /// <summary>
    /// Builds the session channel to the application server: valueA is its host and valueB its
    /// port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel;

        public ServiceWrapper(string valueA, string valueB)
        {
            // The contract requires sessions, which net.tcp gives; the quotas are raised so large
            // data packets fit.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            Channel = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/")).CreateChannel();
        }
    }
}
