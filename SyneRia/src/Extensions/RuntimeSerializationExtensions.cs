/*
 * Saves and loads objects with data contract serializers as indented XML files, binary XML byte
 * arrays, JSON files or AES-decrypted files. The Safety and OrElse variants wrap the XML file
 * loader and return a fallback when it throws. DeserializeOr tries a second file before falling
 * back to a new instance. CreateStreamReaderWithDecrypt owns the file, cipher and crypto streams
 * opened for decryption and disposes them together, so callers read through its StreamReader only
 * while it is alive.
 */
using SyneRia.IO;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Xml;
using static System.IO.FileMode;
using static System.Reflection.BindingFlags;

namespace SyneRia.Extensions
{
    public static class RuntimeSerializationExtensions
    {
        public static void Serialize<T>(this T data, string path)
        {
            var serializer = new DataContractSerializer(typeof(T));

            // XmlWriter.Create overwrites any existing file at path, and tab indentation keeps the
            // saved XML readable.
            using (var xmlwriter = XmlWriter.Create(path, new XmlWriterSettings { Indent = true, IndentChars = "\t", })) { serializer.WriteObject(xmlwriter, data); }
        }

        /// <summary>
        /// Writes into a writer the caller owns, without flushing or closing it.
        /// </summary>
        public static void Serialize<T>(this T data, XmlWriter save)
        {
            var serializer = new DataContractSerializer(typeof(T));

            serializer.WriteObject(save, data);
        }

        public static byte[] SerializeBinary<T>(this T data)
        {
            var serializer = new DataContractSerializer(typeof(T));

            using (var mstream = new MemoryStream())
            {
                using (var xmlwriter = XmlDictionaryWriter.CreateBinaryWriter(mstream))
                {
                    serializer.WriteObject(xmlwriter, data);
                }
                // The bytes are read only after the binary writer is disposed, so its buffered
                // output has already been flushed into the stream.
                return mstream.ToArray();
            }
        }

        public static T Deserialize<T>(this string path)
        {
            using (var xmlReader = XmlReader.Create(path))
            {
                var serializer = new DataContractSerializer(typeof(T));
                return (T)serializer.ReadObject(xmlReader);
            }
        }

        public static T DeserializeSafety<T>(this string path, Func<T> safety)
        {
            // Any exception, such as a missing file or a contract mismatch, leads to the fallback.
            try { return Deserialize<T>(path); }
            catch { return safety(); }
        }

        /// <summary>
        /// Unlike the path overload, this is not an extension method, and the stream stays open for
        /// the caller.
        /// </summary>
        public static T Deserialize<T>(Stream stream)
        {
            var serializer = new DataContractSerializer(typeof(T));
            return (T)serializer.ReadObject(stream);
        }

        public static T DeserializeBinary<T>(this byte[] data)
        {
            var serializer = new DataContractSerializer(typeof(T));

            // Max quotas lift reader size limits, so large payloads produced by SerializeBinary
            // can be read back.
            using (var mstream = new MemoryStream(data))
            using (var xmlriter = XmlDictionaryReader.CreateBinaryReader(mstream, XmlDictionaryReaderQuotas.Max))
            {
                return (T)serializer.ReadObject(xmlriter);
            }
        }

        public static T DeserializeWithDecrypt<T>(this string path)
        {
            // The XmlReader reads through the wrapper's StreamReader, so the read has to finish
            // inside this using block.
            using (var aes = new CreateStreamReaderWithDecrypt(path))
            {
                var serializer = new DataContractSerializer(typeof(T));
                return (T)serializer.ReadObject(XmlReader.Create(aes.StreamReader));
            }
        }

        public static byte[] DecryptBinary(this string path)
        {
            using (var aes = new CreateStreamReaderWithDecrypt(path))
            using (var ms = new MemoryStream())
            {
                // Nothing has been read through the StreamReader yet, so none of the decrypted
                // bytes sit in its buffer and the copy from its base stream is complete.
                aes.StreamReader.BaseStream.CopyTo(ms);

                return ms.ToArray();
            }
        }

        public static T DeserializeWithDecryptSafety<T>(this string path, Func<T> safety)
        {
            // Failures in either decryption or deserialization lead to the fallback.
            try { return DeserializeWithDecrypt<T>(path); }
            catch { return safety(); }
        }

        public static void SerializeJson<T>(this T data, string path)
        {
            // FileMode.Create truncates an existing file, so no trailing bytes from longer old
            // content remain.
            using (var fs = new FileStream(path, Create))
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                serializer.WriteObject(fs, data);
            }
        }

        public static T DeserializeJson<T>(this string path)
        {
            using (var fs = path.ReadOnlyStream())
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                return (T)serializer.ReadObject(fs);
            }
        }

        /// <summary>
        /// A failed load yields a fresh instance from the parameterless constructor.
        /// </summary>
        public static T DeserializeOrDefault<T>(this string path) where T : new() => DeserializeSafety<T>(path, () => new T());

        /// <summary>
        /// The fallback is returned as given, so every failure returns that same object.
        /// </summary>
        public static T DeserializeOrElse<T>(this string path, T anythingElse) => DeserializeSafety<T>(path, () => anythingElse);

        public static T DeserializeOrElse<T>(this string path, Func<T> anythingElse) => DeserializeSafety<T>(path, anythingElse);

        /// <summary>
        /// Tries firstPath, then secondPath, then a new T; for example, a corrupt first file and a
        /// missing second file give new T().
        /// </summary>
        public static T DeserializeOr<T>(this string firstPath, string secondPath) where T : new() => DeserializeSafety<T>(firstPath, () => DeserializeOrDefault<T>(secondPath));

        public static bool HasExtensionData(this ExtensionDataObject extension)
        {
            // Reads the non-public Members property by reflection; any non-null value counts as
            // present, even an empty list.
            var exMembers = extension.GetType().GetProperty("Members", Instance | NonPublic | GetProperty).GetValue(extension);

            if (exMembers != null)
            { return true; }
            else { return false; }
        }
    }

    /// <summary>
    /// Builds a decrypting reader over a file by chaining a FileStream into a CryptoStream and then
    /// into a StreamReader.
    /// </summary>
    public class CreateStreamReaderWithDecrypt : IDisposable
    {
        private Aes aes;
        private FileStream fs;
        private CryptoStream cs;
        public StreamReader StreamReader { get; private set; }

        public CreateStreamReaderWithDecrypt(string path)
        {
            // AES runs in CFB mode with CryptHelper's key and IV, which must match the ones used
            // to encrypt the file for the output to be correct.
            aes = Aes.Create();
            aes.Mode = CipherMode.CFB;
            aes.Key = CryptHelper.AesKey;
            aes.IV = CryptHelper.AesIV;

            fs = path.ReadOnlyStream();
            cs = new CryptoStream(fs, aes.CreateDecryptor(), CryptoStreamMode.Read);
            StreamReader = new StreamReader(cs);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes from the outermost reader inward; inner streams may already be closed by the
        /// reader above them, and disposing a stream a second time does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                StreamReader.Dispose();
                cs.Dispose();
                fs.Dispose();
                aes.Dispose();
            }
        }
    }
}
