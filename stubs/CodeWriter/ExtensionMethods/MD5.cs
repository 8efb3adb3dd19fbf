// Stands in for the framework's MD5 helper (CodeWriter.ExtensionMethods): lower-case hex MD5 of a string's UTF-8 bytes.
using System.Text;

namespace CodeWriter.ExtensionMethods
{
    public static class MD5
    {
        public static string Calculate(string text)
        {
            var hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? ""));
            var sb = new StringBuilder(hash.Length * 2);
            foreach (var b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
