/*
 * Produces MD5 digests of files, byte arrays or UTF-8 strings as lowercase hex, and compares a
 * file's digest with an expected string. The static helpers create an MD5 per call, while an
 * instance reuses one across Check calls and releases it on Dispose.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Torrotor.Unity.AssetBundle
{

    public class FileIntegrityChecker : IDisposable
    {
        MD5 md5;

        public FileIntegrityChecker()
        {
            md5 = MD5.Create();
        }

        public static string GetHash(FileInfo fileInfo)
        {
            using (MD5 md5 = MD5.Create())
            {
                using (FileStream stream = fileInfo.OpenRead())
                {
                    return GetHash(md5.ComputeHash(stream));
                }
            }
        }

        public static string GetHash(byte[] byteArray)
        {
            // For bytes 0xAB, 0x01 BitConverter gives "AB-01", which becomes "ab01".
            return BitConverter.ToString(byteArray).Replace("-", string.Empty).ToLower();
        }

        public static string GetHash(string str)
        {
            return GetHash(Encoding.UTF8.GetBytes(str));
        }

        public void Dispose()
        {
            md5?.Dispose();
        }

        public bool Check(FileInfo fileInfo, string hash)
        {
            using (FileStream stream = fileInfo.OpenRead())
            {
                string md5Str = GetHash(md5.ComputeHash(stream));
                // The comparison is ordinal and case-sensitive, so the expected hash must be
                // lowercase hex.
                return md5Str == hash;
            }
        }
    }

}
