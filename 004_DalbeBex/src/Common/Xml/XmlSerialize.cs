/*
 * Wraps XmlSerializer for strings, streams and files. SerializeToStream writes indented XML with
 * no declaration and an empty namespace mapping, so the usual xmlns:xsi and xmlns:xsd attributes
 * are left off; SerializeToString runs it into a MemoryStream and decodes the bytes as UTF-8.
 * Reading goes the other way: a string is encoded to UTF-8 in a MemoryStream, the stream is
 * rewound, and an XmlSerializer for T rebuilds the object. Serialize<T> and Save<T> use
 * XmlSerializer's default output instead.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace DalbeBex.Common.Xml
{
    public static class XmlSerialize
    {
        private static readonly XmlWriterSettings WriterSettings =
            new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Indent = true
            };

        private static readonly XmlSerializerNamespaces Namespaces =
            new XmlSerializerNamespaces(new[]
            {
                new XmlQualifiedName("", "")
            });

        public static string? SerializeToString(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            return DoSerialize(obj);
        }

        public static bool SerializeToStream(object obj, Stream stream)
        {
            if (obj == null)
            {
                return false;
            }

            using (XmlWriter xmlWriter = XmlWriter.Create(stream, WriterSettings))
            {
                // The serializer is built from the runtime type, so a derived object is written
                // under its own type's root element.
                XmlSerializer xs = new XmlSerializer(obj.GetType());
                xs.Serialize(xmlWriter, obj, Namespaces);
            }

            return true;
        }

        private static string? DoSerialize(object obj)
        {
            string? result;
            using (MemoryStream ms = new MemoryStream())
            {
                SerializeToStream(obj, ms);

                // The writer may put a UTF-8 byte order mark first; decoding keeps it as U+FEFF,
                // which TrimStart removes.
                result = Encoding.UTF8.GetString(ms.ToArray()).TrimStart('\uFEFF');
            }

            return result;
        }

        public static T? Deserialize<T>(string data) where T : class
        {
            T? obj;
            // Null or empty data gives null without invoking the serializer.
            if (string.IsNullOrEmpty(data))
            {
                obj = default(T);
                return obj;
            }

            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(data)))
            {
                obj = Deserialize<T>(ms);
            }

            return obj;
        }

        public static T? Deserialize<T>(Stream stream) where T : class
        {
            // Rewinds before reading, so the stream must be seekable, and reading always starts
            // from its beginning.
            stream.Position = 0;
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            return (T?)serializer.Deserialize(stream);
        }

        public static void Serialize<T>(Stream stream, object obj) where T : class
        {
            // The serializer is built for T, so obj must be a type that this serializer can write,
            // or Serialize throws InvalidOperationException.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            serializer.Serialize(stream, obj);
        }

        public static T? Load<T>(string path) where T : class
        {
            using (StreamReader sr = new StreamReader(path))
            {
                return Load<T>(sr.BaseStream);
            }
        }

        public static T? Load<T>(Stream stream) where T : class
        {
            return Deserialize<T>(stream);
        }

        public static void Save<T>(object obj, string path) where T : class
        {
            // With append false, an existing file is overwritten; the StreamWriter is used only
            // for its underlying stream.
            using (StreamWriter sw = new StreamWriter(path, false))
            {
                Serialize<T>(sw.BaseStream, obj);
            }
        }
    }
}
