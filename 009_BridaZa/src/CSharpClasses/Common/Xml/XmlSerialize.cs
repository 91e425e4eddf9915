/*
 * Converts objects to and from XML text with XmlSerializer. The shared writer settings and empty
 * namespace set make the output indented, with no XML declaration and no xmlns attributes.
 * Serializing to a string goes through a MemoryStream and SerializeToStream. Deserializing from a
 * string encodes it as UTF-8 and reuses the stream overload.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CSharpClasses.Common.Xml
{
	internal class XmlSerialize
	{
		private static readonly XmlWriterSettings WriterSettings = new XmlWriterSettings
			{
				OmitXmlDeclaration = true,
				Indent = true
			};

		private static readonly XmlSerializerNamespaces Namespaces =
			new XmlSerializerNamespaces(new[] { new XmlQualifiedName(string.Empty, string.Empty) });

		public static string SerializeToString(object obj)
		{
			if (obj == null)
				return null;

			return DoSerialize(obj);
		}

		public static bool SerializeToStream(object obj, Stream stream)
		{
			if (obj == null)
				return false;

			// With default settings the writer leaves the stream open when disposed, so
			// DoSerialize can rewind and read it.
			using (XmlWriter xmlWriter = XmlWriter.Create(stream, WriterSettings))
			{
				XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
				xmlSerializer.Serialize(xmlWriter, obj, Namespaces);
			}

			return true;
		}

		private static string DoSerialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				// The writer is disposed inside SerializeToStream, so the stream holds the full
				// flushed XML before it is read.
				SerializeToStream(obj, stream);

				stream.Position = 0;
				// Decodes as UTF-8, matching the writer's default encoding.
				using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
					return reader.ReadToEnd();
			}
		}

		public static T Deserialize<T>(string data) where T : class
		{
			// Null or empty text gives null instead of a serializer error.
			if (string.IsNullOrEmpty(data))
				return null;

			using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(data)))
				return Deserialize<T>(stream);
		}

		public static T Deserialize<T>(Stream stream) where T : class
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				// Rewinds before reading, so the stream must be seekable; disposing the reader
				// also closes the caller's stream.
				stream.Position = 0;
				XmlSerializer xs = new XmlSerializer(typeof(T));
				return (T)xs.Deserialize(stream);
			}
		}
	}
}
