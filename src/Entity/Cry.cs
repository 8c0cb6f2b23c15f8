using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace BraveNix.Entity
{
    public class Cry
    {
        /// <summary>
        /// AES with a key made from the given text; a fresh IV is put in front of the cipher text
        /// and the whole is given as Base64.
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Anahtar(key);
                aes.GenerateIV();
                byte[] veri = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform sifreleyici = aes.CreateEncryptor())
                {
                    byte[] sifreli = sifreleyici.TransformFinalBlock(veri, 0, veri.Length);
                    byte[] sonuc = new byte[aes.IV.Length + sifreli.Length];
                    aes.IV.CopyTo(sonuc, 0);
                    sifreli.CopyTo(sonuc, aes.IV.Length);
                    return Convert.ToBase64String(sonuc);
                }
            }
        }

        public static string Decrypt(string text, string key)
        {
            byte[] veri = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Anahtar(key);
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(veri, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform cozucu = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(cozucu.TransformFinalBlock(veri, iv.Length, veri.Length - iv.Length));
                }
            }
        }

        private static byte[] Anahtar(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }

        /// <summary>
        /// The time told by the daytime service (RFC 867, port 13) of the time server in the
        /// "Zaman Sunucu" setting, whose answer reads "JJJJJ YY-MM-DD HH:MM:SS ..." in UTC.
        /// </summary>
        public static DateTime GetNistTime()
        {
            using (TcpClient istemci = new TcpClient(ConfigurationManager.AppSettings["Zaman Sunucu"], 13))
            using (StreamReader okuyucu = new StreamReader(istemci.GetStream()))
            {
                string yanit = okuyucu.ReadToEnd().Trim();
                return DateTime.ParseExact(yanit.Substring(6, 17), "yy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToLocalTime();
            }
        }

        /// <summary>
        /// The serial number of the system disk's volume.
        /// </summary>
        public static string HDDSeri()
        {
            using (ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\""))
            {
                disk.Get();
                return disk["VolumeSerialNumber"].ToString();
            }
        }
    }
}
