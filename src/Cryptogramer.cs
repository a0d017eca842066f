/*
 * Encrypts and decrypts strings through two functions of a native library, imported by export
 * ordinal, using the fixed hash key as the password. Text is encoded as UTF-8 before encryption,
 * and the encrypted bytes are returned as a lowercase hex string; decryption parses that hex back
 * into bytes before the native call. Each wrapper calls the native function twice: first to learn
 * the output size, then to fill a buffer of that size.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// 暗号化／復号化を行うクラスです。
    /// </summary>
    public class Cryptogramer
    {
        private const string HashCreatedKey = "HASH_KEY_PLACEHOLDER";
        private const int KeySize = 128;

        private string hashKey;              // ハッシュキー
        private byte[] initializationVector;   // 初期化ベクトル
        private byte[] encryptionKey;       // 暗号化キー
        [DllImport("CryptLib.dll", EntryPoint = "#1", CharSet = CharSet.Unicode)]
        private static extern bool Encrypt(byte[] dest, out uint destCount, byte[] source, uint sourceCount, string password);
        [DllImport("CryptLib.dll", EntryPoint = "#2", CharSet = CharSet.Unicode)]
        private static extern bool Decrypt(byte[] dest, out uint destCount, byte[] source, uint sourceCount, string password);

        /// <summary>
        /// クラスを初期化します。
        /// </summary>
        public Cryptogramer()
        {
            // Every instance uses the same constant as its password, so text encrypted by one
            // instance decrypts with any other.
            hashKey = HashCreatedKey;
            initializationVector = new byte[8] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07 };
        }

        /// <summary>
        /// 暗号化された文字列を返します。
        /// </summary>
        /// <param name="sourceString">暗号化したい文字列</param>
        /// <returns>暗号化された文字列</returns>
        public string GetEncryptionString(string sourceString)
        {
            byte[] encoded;
            EncryptWrapper(System.Text.Encoding.UTF8.GetBytes(sourceString), out encoded);

            // このままでは文字コードとして値なしのため変換する
            StringBuilder sb = new StringBuilder();
            // Each byte becomes exactly two hex digits (0x0A gives "0a", 0xFF gives "ff"), so the
            // output length is always twice the encrypted length. If encryption fails, the encoded
            // array is empty and an empty string is returned.
            foreach (byte b in encoded)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 暗号化された文字列を、復号化して文字列を返します。
        /// 異常の場合は空文字を返します。
        /// </summary>
        /// <param name="sourceString">暗号化された文字列</param>
        /// <returns>復号化した文字列。異常の場合には空文字</returns>
        public string GetDecryptionString(string sourceString)
        {
            if (string.IsNullOrEmpty(sourceString)) return string.Empty;
            // Each byte needs two characters, so an odd length such as "abc" cannot be complete.
            if (sourceString.Length % 2 != 0) return string.Empty;
            ArrayList encodedStr = new ArrayList();
            for (int i = 0; i < sourceString.Length; i += 2)
            {
                string tempStr = sourceString.Substring(i, 2);
                byte value;
                // Pairs are parsed as hexadecimal, in either case, so "0a" and "0A" both give 10;
                // any pair that is not valid hex rejects the whole input.
                if (!byte.TryParse(tempStr, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value)) return string.Empty;
                encodedStr.Add(value);
            }
            byte[] encodedBytes = (byte[])encodedStr.ToArray(typeof(byte));

            byte[] decoded;
            // If decryption fails, decoded stays empty and the method returns an empty string,
            // which matches the documented error result.
            DecryptWrapper(encodedBytes, out decoded);

            // このままでは文字コードとして値なしのため変換する
            return Encoding.UTF8.GetString(decoded);
        }

        private bool EncryptWrapper(byte[] byOrg, out byte[] byEncrypted)
        {
            bool result = false;
            byEncrypted = new byte[0];
            uint byOrgCount = (uint)byOrg.Length;
            uint destCount = 0;
            string password = hashKey;
            // A null destination asks only for the required output size in destCount; no data is
            // written.
            result = Encrypt(null, out destCount, byOrg, byOrgCount, password);
            // A zero size or a failed first call skips the second call, so byEncrypted stays as an
            // empty array.
            if (result && (destCount > 0))
            {
                byte[] temp = new byte[destCount];
                // The second call writes into a buffer sized exactly from the first call's count.
                result = Encrypt(temp, out destCount, byOrg, byOrgCount, password);
                if (result)
                {
                    byEncrypted = temp;
                }
            }
            return result;
        }

        private bool DecryptWrapper(byte[] byOrg, out byte[] byDecrypted)
        {
            bool result = false;
            byDecrypted = new byte[0];
            uint byOrgCount = (uint)byOrg.Length;
            uint destCount = 0;
            string password = hashKey;
            // This is the same two-step size-then-fill sequence as EncryptWrapper. On any failure,
            // byDecrypted is left as an empty array.
            result = Decrypt(null, out destCount, byOrg, byOrgCount, password);
            if (result && (destCount > 0))
            {
                byte[] temp = new byte[destCount];
                result = Decrypt(temp, out destCount, byOrg, byOrgCount, password);
                if (result)
                {
                    byDecrypted = temp;
                }
            }
            return result;
        }
    }
}
