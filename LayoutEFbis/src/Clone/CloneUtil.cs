/*
 * Deep-copies an object graph by binary-serializing it into a memory stream and reading it back;
 * null input returns null.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace LayoutEFbis.Clone
{
    public class CloneUtil
    {
        public static T DeepClone<T>(T obj)  where T : class 
        {     
            if (obj == null)
                return null;

            T clone;
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                // Rewind so deserialization reads from the start of what was just written.
                ms.Position = 0;
                clone = formatter.Deserialize(ms) as T;
            }
            return clone;
        }
    }
}
