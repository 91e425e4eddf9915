using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace DalbeBex.Webservice
{
	public class Certificate
	{
		public string id { get; private set; } // Identifikator
		public bool blocked { get; private set; } // Czy Blokowany 
		public string password { get; private set; } // Hasło do PFX
		public ownerType owner { get; private set; } // Właściciel
		public byte[] certResource { get; private set; } // Resource dla PFX
		/// <summary>
		/// Plaintext bytes per RSA chunk when encrypting; must leave room for PKCS#1 padding, e.g.
		/// 245 for a 2048-bit key.
		/// </summary>
		public int lenTextToCrypt { get; private set; } // długość tekstu do szyfrowania
		/// <summary>
		/// Ciphertext bytes per RSA block when decrypting, e.g. 256 for a 2048-bit key.
		/// </summary>
		public int lenKey { get; private set; } // długość klucza certyfikatu x.509
		public enum ownerType
		{
			App, //WebSocketApp, 
			Serv //WebSocketServ
		}
		public Certificate(string _id, bool _blocked, ownerType _owner, byte[] _certResource, string _password, int _lenKey, int _lenTextToCrypt)
		{
			id = _id;
			blocked = _blocked;
			password = _password;
			owner = _owner;
			certResource = _certResource;
			lenKey = _lenKey;
			lenTextToCrypt = _lenTextToCrypt;
		}
	}
}
