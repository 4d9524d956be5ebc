/*
 * Converts objects to and from JSON with DataContractJsonSerializer, either as in-memory strings
 * or as files. The string helpers catch every exception and return an empty string or null. The
 * file helpers let IO and serialization errors propagate to callers such as
 * ICFunctionModePreference.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Norrano.IC.Profile
{
    public static class ICJsonGenerater
    {
        public static string ToString(object targetObject, Type targetType)
        {
            string wResult = string.Empty;
            MemoryStream stream = null;

            try
            {
                stream = new MemoryStream();

                DataContractJsonSerializer serializer = new DataContractJsonSerializer(targetType);
                serializer.WriteObject(stream, targetObject);

                // Rewinds the stream so the reader starts at the written JSON instead of at its
                // end.
                stream.Position = 0;

                StreamReader sr = new StreamReader(stream);

                wResult = sr.ReadToEnd();

                stream.Close();
            }
            catch (Exception)
            {
                wResult = "";
            }

            return wResult;
        }

        public static object ToObject(string targetJsonText, Type targetType)
        {
            object wResult = null;
            MemoryStream stream = null;

            try
            {
                // Text is encoded as UTF-8; a null string throws inside the try and so returns
                // null.
                stream = new MemoryStream(Encoding.UTF8.GetBytes(targetJsonText));

                DataContractJsonSerializer dcj = new DataContractJsonSerializer(targetType);

                wResult = dcj.ReadObject(stream);
            }
            catch (Exception)
            {
                wResult = null;
            }

            return wResult;
        }

        public static void SerializeObjectToJSON<T>(T item, string newFilePath)
        {
            DataContractJsonSerializer wDataContractJsonSerializer = new DataContractJsonSerializer(typeof(T));
            
            // FileMode.Create truncates an existing file, so the old content is fully replaced.
            using (FileStream wFileStream = System.IO.File.Open(newFilePath, FileMode.Create, FileAccess.ReadWrite))
            {
                wDataContractJsonSerializer.WriteObject(wFileStream, item);
                wFileStream.Flush();
            }
        }

        /// <summary>
        /// The file must exist, since OpenRead throws otherwise; ICFunctionModePreference.Read
        /// checks File.Exists before calling.
        /// </summary>
        public static T SerializeObjectFromJSON<T>(string newFilePath)
        {
            object wResult = null;
            DataContractJsonSerializer wDataContractJsonSerializer = null;
            wDataContractJsonSerializer = new DataContractJsonSerializer(typeof(T));

            using (FileStream wFileStream = System.IO.File.OpenRead(newFilePath))
            {
                wResult = wDataContractJsonSerializer.ReadObject(wFileStream);
            }
            
            return (T)wResult;
        }
    }
}
