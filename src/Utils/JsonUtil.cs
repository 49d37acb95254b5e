/*
 * Thin wrappers around DataContractJsonSerializer that turn data-contract objects into JSON text
 * and back through UTF-8 memory streams.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace MECenterLib.Utils
{
    public class JsonUtil
    {
        public static string Serialize(System.Type type, object obj)
        {
            var jsonSerializer = new DataContractJsonSerializer(type);

            using (var stream = new MemoryStream())
            {
                jsonSerializer.WriteObject(stream, obj);
                // Rewinds the stream so the reader starts at the first written byte, not at the
                // end.
                stream.Position = 0;

                // The serializer writes UTF-8, which StreamReader reads by default.
                return new StreamReader(stream).ReadToEnd();
            }
        }

        /// <summary>
        /// Null json throws from Encoding.GetBytes, and malformed JSON throws
        /// SerializationException from ReadObject. The serializer does not run constructors, so
        /// members absent from the JSON stay null.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            var jsonSerializer = new DataContractJsonSerializer(typeof(T));
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T) jsonSerializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// With useDicFormat true, dictionaries are read as plain objects, so {"port":"8080"}
        /// becomes one entry mapping port to 8080. Without it the serializer expects an array of
        /// Key/Value objects.
        /// </summary>
        public static T Deserialize<T>(string json, bool useDicFormat)
        {
            DataContractJsonSerializer jsonSerializer;
            if (useDicFormat)
            {
                jsonSerializer = new DataContractJsonSerializer
                    (typeof(T), new DataContractJsonSerializerSettings {UseSimpleDictionaryFormat = true});
            }
            else
            {
                jsonSerializer = new DataContractJsonSerializer(typeof(T));
            }

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T) jsonSerializer.ReadObject(stream);
            }
        }
    }
}
