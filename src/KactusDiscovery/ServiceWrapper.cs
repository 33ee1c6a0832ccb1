using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
	/// <summary>
	/// Opens a session channel to the application server at host and port.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string host, string port)
		{
			var address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", host, port, typeof(T).Name));
			var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address);

			KnownTypesSerializerBehavior.Apply(factory.Endpoint.Contract);
			Channel = factory.CreateChannel();
		}
	}

	/// <summary>
	/// Hands each operation's own known types ([ServiceKnownType]) to its serializer, which Mono's
	/// WCF does only for asynchronous operations; without it an object[] inside an object fails.
	/// </summary>
	public class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
	{
		private readonly OperationDescription operation;

		public KnownTypesSerializerBehavior(OperationDescription operation) : base(operation)
		{
			this.operation = operation;
		}

		public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
		{
			return new DataContractSerializer(type, name, ns, knownTypes.Concat(operation.KnownTypes).Distinct());
		}

		public static void Apply(ContractDescription contract)
		{
			foreach (OperationDescription operation in contract.Operations) {
				operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
				operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation));
			}
		}
	}
}
