/*
 * Reads a saved map. It pulls the VoxelMap entry out of a zip stream, checks a short text header,
 * and deserializes the rest with protobuf-net into a SerialiableMap. It returns null when the
 * entry is missing or the header doesn't match.
 */
using System.Text;
using System.IO;
using VoxelTerrainCore.Utils;

namespace VoxelTerrainCore
{
    class MapSerializer
    {
        const string ZipEntryName="VoxelMap";

        public SerialiableMap Parse(Stream stream)
        {
            byte[] downZipBytes=	ZipUtils.ExtractZipOutBytes(stream, ZipEntryName);

            if (downZipBytes == null)
            {
                return null;
            }   
		
            ByteArrayReader reader=new ByteArrayReader(downZipBytes);

            if(reader.GetString()!="FileVersion")
            {
                UnityEngine.Debug.Log("Parse FileVersion Error!");
                return null;
            }

            // This version string, and the int read below, are read only to move past them; their
            // values aren't checked.
            reader.GetString();

            if(reader.GetString()!=ZipEntryName)
            {
                UnityEngine.Debug.Log("Parse Content Error!");
                return null;
            }

            reader.GetInt();

            return ProtoBuf.Serializer.Deserialize<SerialiableMap>(reader.GetMemoryStream());
        }
    }
}
