// Stands in for the framework's XOR cipher (CodeWriter.Security.Crypt): bytes XORed with a repeating key; the same call encrypts and decrypts.
using System.Text;

namespace CodeWriter.Security.Crypt
{
    public class XorCrypt
    {
        readonly byte[] m_key;

        public XorCrypt(string key)
        {
            m_key = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? "\0" : key);
        }

        internal byte[] Apply(byte[] data)
        {
            var result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
                result[i] = (byte)(data[i] ^ m_key[i % m_key.Length]);
            return result;
        }
    }
}
