// Stands in for msgpack-unity's MsgPack.ObjectPacker, handing on to the MessagePack package.
using System;
using System.Buffers;
using MessagePack;
using MsgPack.Serialization;

namespace MsgPack
{
    public class ObjectPacker
    {
        public byte[] Pack(object o)
        {
            Type type = o == null ? typeof(object) : o.GetType();
            return MessagePackSerializer.Serialize(type, o, SerializationContext.Default.Options);
        }

        // Reads one object from the front of buf; whatever follows it (such as the zero bytes left
        // after decrypting into a buffer of the cipher text's length) is ignored.
        public T Unpack<T>(byte[] buf)
        {
            var reader = new MessagePackReader(new ReadOnlySequence<byte>(buf));
            return MessagePackSerializer.Deserialize<T>(ref reader, SerializationContext.Default.Options);
        }
    }
}
