/*
 * Converts objects to and from XML strings with XmlSerializer.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers
{
    public static class Serializer
    {
        public static string Serialize(object input)
        {
            // Uses the runtime type of input, so a null input throws before anything is written.
            var serializer = new XmlSerializer(input.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, input);

                return writer.ToString();
            }
        }

        public static T Deserialize<T>(string input)
        {
            var serializer = new XmlSerializer(typeof(T));
            // These settings reject DTDs and supply no resolver, so a document containing a
            // DOCTYPE fails to parse and no external entities are fetched.
            var settings = new XmlReaderSettings { ProhibitDtd = true, XmlResolver = null };
            using (var reader = new StringReader(input))
            using (var xmlReader = XmlReader.Create(reader, settings))
            {
                return (T)serializer.Deserialize(xmlReader);
            }
        }
    }
}
