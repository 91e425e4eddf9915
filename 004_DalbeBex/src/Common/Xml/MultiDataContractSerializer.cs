/*
 * Turns objects into bytes or UTF-8 text and back with the data-contract serializers, choosing
 * JSON or XML by a MultiDataContractSerializerType value. The string methods only wrap the byte
 * methods in UTF-8 encoding, so text and bytes from one side can be read by the other as long as
 * both sides pass the same format.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using XmlSerializer = System.Xml.Serialization.XmlSerializer;

namespace DalbeBex.Common.Xml {
	public class MultiDataContractSerializer {
		/// <summary>
		/// JSON is used whenever the caller leaves out the format argument.
		/// </summary>
		private const MultiDataContractSerializerType DefaultDataContractSerializeType = MultiDataContractSerializerType.JSON;

		public static string Serialize(object obj, MultiDataContractSerializerType type = DefaultDataContractSerializeType)
		{
			return Encoding.UTF8.GetString(SerializeToArrayByte(obj, type));
		}

		public static byte[] SerializeToArrayByte(object obj, MultiDataContractSerializerType type = DefaultDataContractSerializeType)
		{
			XmlObjectSerializer serializer = null;
			// The runtime type of obj, not its declared type, picks the contract, so a null obj
			// fails here.
			Type objType = obj.GetType();

			switch (type) {
				case MultiDataContractSerializerType.JSON:
					serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(objType);
					break;
				// Any format value other than JSON falls back to XML.
				default: // XML
					serializer = new System.Runtime.Serialization.DataContractSerializer(objType);
					break;
			}
			if (serializer == null)
				throw new Exception("Nieobsługiwany typ: " + type);

			using (var ms = new System.IO.MemoryStream()) {
				serializer.WriteObject(ms, obj);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// The contract comes from T, so T must describe the data written by SerializeToArrayByte
		/// in the same format.
		/// </summary>
		public static T Deserialize<T>(byte[] byteOfObj, MultiDataContractSerializerType type = DefaultDataContractSerializeType)
		{
			XmlObjectSerializer serializer = null;

			switch (type) {
				case MultiDataContractSerializerType.JSON:
					serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
					break;
				default: // XML
					serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
					break;
			}
			if (serializer == null)
				throw new Exception("Nieobsługiwany typ: " + type);

			using (var ms = new MemoryStream(byteOfObj)) {
				return (T)serializer.ReadObject(ms);
			}
		}

		public static T Deserialize<T>(string strOfobj, MultiDataContractSerializerType type = DefaultDataContractSerializeType)
		{
			return Deserialize<T>(Encoding.UTF8.GetBytes(strOfobj), type);
		}
	}
}
