using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Jalrinor.Cs
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// A deep copy of a [Serializable] object, through binary serialization.
        /// </summary>
        public static T DeepClone<T>(this T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
