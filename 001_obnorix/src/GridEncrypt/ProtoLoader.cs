using System.IO;
using ProtoBuf;

namespace GridEncrypt
{
    /// <summary>
    /// Encodes the game's data classes as protocol buffers (protobuf-net) and back.
    /// </summary>
    public class ProtoLoader
    {
        public static byte[] serializeProtoObject<T>(T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static T deserializeProtoObject<T>(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }
    }
}
