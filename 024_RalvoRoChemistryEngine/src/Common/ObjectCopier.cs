/*
 * Deep-copies an object by serializing it with BinaryFormatter into a memory stream and
 * deserializing it back.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 对象拷贝器
    /// </summary>
    internal static class ObjectCopier
    {
        /// <summary>
        /// 深度拷贝
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="source">拷贝源</param>
        /// <returns>拷贝结果</returns>
        public static T Clone<T>(T source)
        {
            // The check uses the static type T, so it runs even for a null source and throws
            // before the null return.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", nameof(source));
            }

            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();
            Stream stream = new System.IO.MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                // Rewinds the stream so Deserialize reads from the start of what was just written.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
