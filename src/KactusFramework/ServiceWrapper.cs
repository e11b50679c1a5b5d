using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    //Canal WCF net.tcp (con sesion) hacia el servicio del servidor de aplicaciones (host o host:puerto)
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string servicio)
        {
            // The security mode must match the server's binding, which also uses None, or the
            // channel fails.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + servidor + "/" + servicio));

            // This must run before CreateChannel. The contract description is read when the
            // channel is built.
            TiposConocidos.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

    //El WCF de Mono no entrega al serializador los [ServiceKnownType] de las operaciones sincronicas (object[] en un Object):
    //este comportamiento se los entrega. En .NET Framework ya los recibe y no cambia nada.
    public class TiposConocidos : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operacion;

        private TiposConocidos(OperationDescription operacion) : base(operacion)
        {
            this.operacion = operacion;
        }

        /// <summary>
        /// Ignores the known types it is handed and always uses the operation's own.
        /// </summary>
        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, operacion.KnownTypes);
        }

        public static void Aplicar(ContractDescription contrato)
        {
            foreach (OperationDescription operacion in contrato.Operations)
            {
                // Removing the stock behavior first leaves a single serializer behavior per
                // operation.
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new TiposConocidos(operacion));
            }
        }
    }
}
