/*
 * Holds one certificate entry as read-only data: its raw bytes with the password needed to open
 * them, the owner side, a blocked flag, and the RSA block sizes used when data is split for
 * encryption and decryption.
 */
namespace BridaZa.WebserviceManager.Workers
{
    internal class Certificate
    {
        public enum ownerType
        {
            App,
            Serv
        };

        public string id { get; private set; }
        public bool blocked { get; private set; }
        public string password { get; private set; }
        public ownerType owner { get; private set; }
        public byte[] certResource { get; private set; }
        /// <summary>
        /// lenTextToCrypt bounds the plaintext chunk given to one RSA call, and lenKey is the size
        /// of one ciphertext block.
        /// </summary>
        public int lenTextToCrypt { get; private set; }
        public int lenKey { get; private set; }

        public Certificate(string _id, bool _blocked, ownerType _owner, byte[] _certResource, string _password, int _lenKey, int _lenTextToCrypt)
        {
            this.id = _id;
            this.blocked = _blocked;
            this.password = _password;
            this.owner = _owner;
            this.certResource = _certResource;
            this.lenKey = _lenKey;
            this.lenTextToCrypt = _lenTextToCrypt;
        }
    }
}
