/*
 * Passes stream deserialization to protobuf-net's default runtime type model and serialization to
 * its non-generic serializer.
 */
using System;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;

public class ProtoSerializer {
	public object Deserialize(Stream source, object value, Type type) {
		return RuntimeTypeModel.Default.Deserialize(source, value, type);
	}

	public void Serialize(Stream dest, object value) {
		Serializer.NonGeneric.Serialize(dest, value);
	}
}
