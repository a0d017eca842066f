/*
 * Tests that Cryptogramer's password text round-trips, and that Decrypter accepts a file only with
 * the password it was encrypted with.
 */
using System;
using System.IO;
using DSS.DssFormat;
using Xunit;

namespace DSS.App.FileDownloader.Tests
{
    /// <summary>
    /// Cryptogramer (password text in Config.xml) and Decrypter's password test, through the native stand-ins.
    /// </summary>
    public class CryptoTests
    {
        [Fact]
        public void EncryptionStringDecryptsBackToTheText()
        {
            var cryptogramer = new Cryptogramer();

            string encrypted = cryptogramer.GetEncryptionString("pass word 123");

            // The 13-character text gives 26 characters, two for each input character.
            Assert.Equal(26, encrypted.Length);
            Assert.Equal("pass word 123", cryptogramer.GetDecryptionString(encrypted));
        }

        [Fact]
        public void OddLengthEncryptionStringDecryptsToEmpty()
        {
            var cryptogramer = new Cryptogramer();
            string encrypted = cryptogramer.GetEncryptionString("abc");

            // Dropping the first character leaves an odd length, which decrypts to an empty string
            // instead of throwing.
            Assert.Equal(string.Empty, cryptogramer.GetDecryptionString(encrypted.Substring(1)));
        }

        [Theory]
        [InlineData("secret", true)]
        [InlineData("Secret", false)]
        public void DecryptTestAcceptsOnlyTheEncryptionPassword(string password, bool expected)
        {
            using (var sandbox = new Sandbox())
            {
                string source = sandbox.Combine("in", "rec.dss");
                StandInFile.WriteDss(source, "AUTHOR", 12, "MEMO", new DateTime(2024, 3, 4, 10, 0, 0), 60000);

                // Encrypt returns the path of the encrypted file, which must exist before the
                // password is tested.
                string encrypted = new Encrypter().Encrypt(source, source, DssFileFormat.Dss, "secret", Encrypter.DssProEncryptionFormat.Standard);

                Assert.True(File.Exists(encrypted));
                // The check is case-sensitive: "Secret" fails where "secret" passes.
                Assert.Equal(expected, new Decrypter().DecryptTest(encrypted, password));
            }
        }
    }
}
