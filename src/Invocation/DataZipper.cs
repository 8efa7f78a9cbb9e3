/*
 * Turns result arrays into compact bytes for clients by binary-serializing them through a GZip
 * stream. Every element type must be marked [Serializable].
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

using Obvotra.Services.DataServices;

namespace Obvotra.Invocation
{
    /// <summary>
    /// 将返回给客户端的对象序列化(BinaryFormatter)后压缩(GZip)
    /// </summary>
    public class DataZipper
    {
        private static DataZipper instance = new DataZipper();

        public static DataZipper GetInstance()
        {
            return instance;
        }

        public byte[] Convert2Byte(DataEntityBase[] entitys)
        {
            // An entity array passes as object[] through array covariance.
            return ConvertObj2Byte(entitys);
        }

        /// <summary>
        /// 压缩对象数组；null 返回null
        /// </summary>
        public byte[] ConvertObj2Byte(object[] objs)
        {
            if (objs == null)
                return null;
            using (MemoryStream buffer = new MemoryStream())
            {
                // The GZip stream is closed before ToArray so its final block and footer are
                // written. ToArray still works on the closed MemoryStream.
                using (GZipStream zip = new GZipStream(buffer, CompressionMode.Compress))
                    new BinaryFormatter().Serialize(zip, objs);
                return buffer.ToArray();
            }
        }
    }
}
