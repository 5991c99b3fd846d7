using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the session channel to the application server at host and port. The contract is
    /// SessionMode.Required, so the binding is net.tcp.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/KNmRcpacWCF"));
            KnownTypesBehavior.ApplyTo(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

    /// <summary>
    /// Hands each operation's own ServiceKnownType list to its serializer. Mono passes it only for
    /// asynchronous operations, so without this an object[] in an object slot fails to serialize.
    /// On .NET Framework the list already holds those types and nothing changes.
    /// </summary>
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        OperationDescription operation;

        public KnownTypesBehavior(OperationDescription operation) : base(operation)
        {
            this.operation = operation;
        }

        /// <summary>
        /// Replaces the serializer behavior on every operation of the contract, on either side.
        /// </summary>
        public static void ApplyTo(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesBehavior(operation));
            }
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, WithOperationTypes(knownTypes));
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, WithOperationTypes(knownTypes));
        }

        IList<Type> WithOperationTypes(IList<Type> knownTypes)
        {
            List<Type> types = new List<Type>(knownTypes);
            foreach (Type knownType in operation.KnownTypes)
            {
                if (!types.Contains(knownType))
                {
                    types.Add(knownType);
                }
            }
            return types;
        }
    }
}
