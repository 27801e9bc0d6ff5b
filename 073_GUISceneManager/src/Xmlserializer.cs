/*
 * Reads and writes objects as XML with XmlSerializer, logging any exception and returning null or
 * nothing instead of throwing. Reading picks its source by platform: a WWW request on Android, a
 * file stream in the Windows player and editor, and null anywhere else.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace GUISceneManager
{
    public class Xmlserializer
    {
        // Deserialize the type
        public static T Deserialize<T>(string path) where T : class
        {
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(typeof(T));
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are ignored and no resolver is set, so the reader fetches no external
                // entities or schemas.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
                {
                    WWW data = new WWW(path);
                    while (!data.isDone) ;
                    MemoryStream stream = new MemoryStream(data.bytes);
                    using (StreamReader reader = new System.IO.StreamReader(stream))
                    {
                        return (T)serializer.Deserialize(XmlReader.Create(reader, settings));
                    }
                }
                if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer ||
                    UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
                {
                     using (StreamReader reader = new System.IO.StreamReader(path))
                    {
                        return (T)serializer.Deserialize(XmlReader.Create(reader, settings));
                     }
                }
                // Any platform other than Android and the Windows player or editor returns null
                // without reading anything.
                return default(T);
               
            }
            catch (System.Exception ex)
            {
                Logger.Log(ex.Message);
                // Errors, such as a missing file or malformed XML, are logged by message only and
                // give the same null as an unsupported platform.
                return default(T);
            }
        }

        // Serialize the type
        public static void Serialize<T>(string path, T objectToSerialize) where T : class
        {
            // We use using so that the dispose methods are automatically called
            try
            {
                // Passing false overwrites any existing file; failures are logged and not
                // rethrown, so the caller gets no sign that writing failed.
                using (StreamWriter writer = new StreamWriter(path, false))
                {
                    System.Xml.Serialization.XmlSerializer serializer =
                     new System.Xml.Serialization.XmlSerializer(typeof(T));
                    serializer.Serialize(writer, objectToSerialize);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Log(ex.Message);
            }
        }

    }
}
