/*
 * Both helpers rely on XmlSerializer, so only members it can serialize survive a copy or a read.
 */
using System.IO;
using System.Xml.Serialization;

namespace ControllerLib.Business.Convert
{
    /// <summary>
    /// XML 序列化转换
    /// </summary>
    public static class XMLConvert
    {
        /// <summary>
        /// 深拷贝：XML 序列化后再反序列化
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            // A null input returns default(T) without building a serializer.
            if (obj == null) return default(T);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                serializer.Serialize(ms, obj);
                // Rewinds the stream so deserialization reads from the start of what was just
                // written.
                ms.Position = 0;
                return (T)serializer.Deserialize(ms);
            }
        }

        /// <summary>
        /// 读取 XML 文件为对象
        /// </summary>
        public static T XMLFileConvertClass<T>(string path)
        {
            // A missing file, or XML that does not match T, throws.
            using (StreamReader reader = new StreamReader(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
