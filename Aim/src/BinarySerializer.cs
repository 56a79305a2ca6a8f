namespace Aim
{
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// This static class helps serializing object into byte arrays
    /// </summary>
    public static class BinarySerializer
    {
        /// <summary>
        /// Serializes any object into a byte array
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] ToBytes(object obj)
        {
            if (null == obj) return null;

            using (MemoryStream ms = new MemoryStream()) {
                new BinaryFormatter().Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Deserializes a byte array into an object
        /// </summary>
        /// <param name="serializedObj"></param>
        /// <returns></returns>
        public static object ToObject(byte[] serializedObj)
        {
            if (null == serializedObj) return null; 

            using (MemoryStream ms = new MemoryStream(serializedObj))
                return new BinaryFormatter().Deserialize(ms);
        }
        
        /// <summary>
        /// Deserializes a byte array into an object
        /// </summary>
        /// <param name="serializedObj"></param>
        /// <returns></returns>
        public static T To<T>(byte[] serializedObj) where T : class
        {
            if (null == serializedObj) return default(T);

            using (MemoryStream ms = new MemoryStream(serializedObj))
                return (T)new BinaryFormatter().Deserialize(ms);
        }

        /// <summary>
        /// Returns a copy of obj using a binary deserializer
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T Copy<T>(T obj) where T : class
        {
            if (null == obj) return default (T);
            return To<T>(BinarySerializer.ToBytes(obj));
        }



        /// <summary>
        /// Serializes the given object to the given filename with the path of the binary file.<br />
        /// Returns the path and filename (with extension) of the file.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="fileName">The filename of the binary file to write</param>
        /// <returns></returns>
        public static string ToFile<T>(T obj, string fileName) where T : class
        {
            if (null == obj) return null;

            byte[] bytes = ToBytes(obj);
            var fInfo = new FileInfo(fileName);
            File.WriteAllBytes(fileName, bytes);
            return fInfo.FullName;
        }

        /// <summary>
        /// Deserializes the file (path and filename) back into an object
        /// </summary>
        /// <param name="fileName">The filename (with extension) of the file to use</param>
        /// <returns></returns>
        public static T FromFile<T>(string fileName) where T : class
        {
            return To<T>(File.ReadAllBytes(fileName));
        }

    }
}
