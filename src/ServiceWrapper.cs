namespace KactusDiscovery {
    using System.ServiceModel;


    /// <summary>
    /// OBJETIVO                : Abre el canal WCF del contrato T en el servidor indicado.
    /// FECHA DE CREACION       : Diciembre/13/2026.
    /// NOMBRE DE LA FORMA      : ServiceWrapper
    /// </summary>
    public class ServiceWrapper<T> {

        /// <summary>
        /// The channel for the contract T, at net.tcp://{valueA}/{valueB}: valueA is the server as
        /// host:port and valueB the service's name on it.
        /// </summary>
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB) {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
