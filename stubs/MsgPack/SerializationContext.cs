// Stands in for MsgPack's serialization context: the options every ObjectPacker packs with.
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack.Serialization
{
    public sealed class SerializationContext
    {
        public static SerializationContext Default { get; } = new SerializationContext();

        // Public fields and properties by name; Dictionary, List and enums as the resolver knows them.
        public MessagePackSerializerOptions Options { get; set; } = ContractlessStandardResolver.Options;
    }
}
