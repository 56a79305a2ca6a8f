/*
 * Encrypts and decrypts strings and files with Rijndael, using keys derived from a password and a
 * salt through Rfc2898DeriveBytes. The string methods take a Base64 salt, derive a key and IV with
 * 1000 iterations, and exchange ciphertext as Base64. The file methods take a byte salt, falling
 * back to FileSalt, and derive their key material differently. The in-place variants write to a
 * temporary file beside the original and swap it in only after the transform finishes. Data must
 * be decrypted by the counterpart of the method that encrypted it, with the same password and
 * salt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Aim.Security
{
    public static class EncryptionHelper
    {
        /// <summary>
        /// Salt used by the file methods whenever the caller passes none.
        /// </summary>
        private static readonly byte[] FileSalt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public const string ENCRYPTED_EXT = ".encrypted";

        private static SymmetricAlgorithm GetProvider(string saltText, string clearTextPassword)
        {
            // The salt arrives as Base64, so a malformed string throws FormatException here.
            byte[] saltBytes = Convert.FromBase64String(saltText);
            byte[] paddedSalt = saltBytes;

            // Rfc2898DeriveBytes rejects salts shorter than 8 bytes, so short salts are
            // zero-padded at the end: three bytes 1, 2, 3 become 1, 2, 3, 0, 0, 0, 0, 0. Longer
            // salts pass through unchanged.
            if (saltBytes.Length < 8)
            {
                paddedSalt = new byte[8];
                for (int saltIndex = 0; saltIndex < saltBytes.Length; saltIndex++)
                    paddedSalt[saltIndex] = saltBytes[saltIndex];
            }

            Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(clearTextPassword, paddedSalt, 1000);
            // Successive GetBytes calls continue the same derived stream, so the IV is the 16
            // bytes after the key, and the order of these two calls must stay the same for both
            // directions.
            byte[] key = rdb.GetBytes(16);
            byte[] iv = rdb.GetBytes(16);

            // A 16-byte key and a 16-byte IV give a 128-bit key and 128-bit blocks.
            return new RijndaelManaged { Key = key, IV = iv };
        }

        public static string Encrypt(string clearText, string salt, string clearTextPassword)
        {
            SymmetricAlgorithm provider = GetProvider(salt, clearTextPassword);
            byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);
            MemoryStream outStream = new MemoryStream();
            CryptoStream encryptStream = new CryptoStream(outStream, provider.CreateEncryptor(), CryptoStreamMode.Write);
            encryptStream.Write(clearBytes, 0, clearBytes.Length);
            // FlushFinalBlock writes the padded last block; reading the buffer before it would
            // lose the tail of the ciphertext.
            encryptStream.FlushFinalBlock();
            byte[] encryptBytes = outStream.ToArray();
            encryptStream.Close();
            return Convert.ToBase64String(encryptBytes);
        }

        public static string Decrypt(string encryptedText, string salt, string clearTextPassword)
        {
            SymmetricAlgorithm provider = GetProvider(salt, clearTextPassword);
            MemoryStream inStream = new MemoryStream(Convert.FromBase64String(encryptedText));
            CryptoStream readStream = new CryptoStream(inStream, provider.CreateDecryptor(), CryptoStreamMode.Read);
            MemoryStream tmpOut = new MemoryStream();
            int outByte = 0;
            try
            {
                while (true)
                {
                    // A wrong password or salt usually shows up as a padding
                    // CryptographicException while reading.
                    outByte = readStream.ReadByte();
                    if (outByte == -1) break;
                    tmpOut.WriteByte((byte)outByte);
                }
            }
            catch (CryptographicException)
            {
                // A failed decryption is reported as an empty string, so an empty result can also
                // mean the password or salt did not match.
                return string.Empty;
            }
            readStream.Close();

            return Encoding.UTF8.GetString(tmpOut.ToArray());
        }

        public static void EncryptFile(string inputFile, string encryptedFile, string clearTextPassword, byte[] salt = null)
        {
            salt = salt ?? FileSalt;
            // No iteration count is passed here, so the file key derivation differs from
            // GetProvider, and string and file ciphertexts are not interchangeable.
            var rdb = new Rfc2898DeriveBytes(clearTextPassword, salt);
            byte[] keyIv = rdb.GetBytes(16);

            RijndaelManaged crypto = new RijndaelManaged();
            crypto.Padding = PaddingMode.PKCS7;
            // The usings dispose in reverse order, so the CryptoStream writes its final padded
            // block into the output before that file closes.
            using (FileStream fsEncrypted = new FileStream(encryptedFile, FileMode.Create))
            using (CryptoStream csEncrypt = new CryptoStream(fsEncrypted, crypto.CreateEncryptor(keyIv, keyIv), CryptoStreamMode.Write))
            using (FileStream fsIn = new FileStream(inputFile, FileMode.Open))
            {
                int inByte;
                while ((inByte = fsIn.ReadByte()) != -1)
                    csEncrypt.WriteByte((byte)inByte);
            }
        }

        /// <summary>
        /// Needs the same password and salt that EncryptFile used; a mismatch typically fails with
        /// CryptographicException during reading.
        /// </summary>
        public static void DecryptFile(string inputFile, string unencryptedFile, string clearTextPassword, byte[] salt = null)
        {
            salt = salt ?? FileSalt;
            var rdb = new Rfc2898DeriveBytes(clearTextPassword, salt);
            byte[] keyIv = rdb.GetBytes(16);

            RijndaelManaged crypto = new RijndaelManaged();
            crypto.Padding = PaddingMode.PKCS7;
            using (FileStream fsIn = new FileStream(inputFile, FileMode.Open))
            using (CryptoStream csDecrypt = new CryptoStream(fsIn, crypto.CreateDecryptor(keyIv, keyIv), CryptoStreamMode.Read))
            using (FileStream fsOut = new FileStream(unencryptedFile, FileMode.Create))
            {
                int inByte;
                while ((inByte = csDecrypt.ReadByte()) != -1)
                    fsOut.WriteByte((byte)inByte);
            }
        }

        public static void ProtectFileInPlace(string clearFile, string clearTextPassword, byte[] salt = null)
        {
            salt = salt ?? FileSalt;
            // The temporary name comes from a new GUID, keeps the original extension and sits in
            // the same folder as the target.
            string tempName = $"{Guid.NewGuid()}{Path.GetExtension(clearFile)}";
            string tempFileName = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(clearFile)), tempName);
            var rdb = new Rfc2898DeriveBytes(clearTextPassword, salt);
            byte[] keyIv = rdb.GetBytes(16);

            RijndaelManaged crypto = new RijndaelManaged();
            crypto.Padding = PaddingMode.PKCS7;
            try
            {
                using (FileStream fsEncrypted = new FileStream(tempFileName, FileMode.Create))
                using (CryptoStream csEncrypt = new CryptoStream(fsEncrypted, crypto.CreateEncryptor(keyIv, keyIv), CryptoStreamMode.Write))
                using (FileStream fsIn = new FileStream(clearFile, FileMode.Open))
                {
                    int inByte;
                    while ((inByte = fsIn.ReadByte()) != -1)
                        csEncrypt.WriteByte((byte)inByte);
                }
            }
            catch
            {
                // On any failure the temporary file is removed and the exception rethrown, leaving
                // the original file untouched.
                File.Delete(tempFileName);
                throw;
            }
            // The original is replaced only after the using block has flushed and closed the
            // temporary file.
            File.Delete(clearFile);
            File.Move(tempFileName, clearFile);
        }

        /// <summary>
        /// Mirror of ProtectFileInPlace: decrypts into a temporary file, then replaces the
        /// encrypted file with it under the same name.
        /// </summary>
        public static void UnProtectFileInPlace(string encryptedFile, string clearTextPassword, byte[] salt = null)
        {
            salt = salt ?? FileSalt;
            string clearName = $"{Guid.NewGuid()}{Path.GetExtension(encryptedFile)}";
            string clearFileName = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(encryptedFile)), clearName);
            var rdb = new Rfc2898DeriveBytes(clearTextPassword, salt);
            byte[] keyIv = rdb.GetBytes(16);

            RijndaelManaged crypto = new RijndaelManaged();
            crypto.Padding = PaddingMode.PKCS7;
            try
            {
                using (FileStream fsIn = new FileStream(encryptedFile, FileMode.Open))
                using (CryptoStream csDecrypt = new CryptoStream(fsIn, crypto.CreateDecryptor(keyIv, keyIv), CryptoStreamMode.Read))
                using (FileStream fsOut = new FileStream(clearFileName, FileMode.Create))
                {
                    int inByte;
                    while ((inByte = csDecrypt.ReadByte()) != -1)
                        fsOut.WriteByte((byte)inByte);
                }
            }
            catch
            {
                File.Delete(clearFileName);
                throw;
            }
            File.Delete(encryptedFile);
            File.Move(clearFileName, encryptedFile);
        }
    }
}
