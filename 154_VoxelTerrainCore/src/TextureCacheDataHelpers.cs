/*
 * Reads and writes a JSON cache of terrain texture data stored as an array under "TextureData".
 * Reading loads the file through AssetUtils from streaming assets and rebuilds only entries whose
 * type is Common. Saving serialises a map from texture id to data, writing the shared base fields
 * for every entry and extra fields by type. Empty texture GUIDs are stored as "" and read back as
 * null, so a missing texture survives a save and load as null.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace VoxelTerrainCore
{
    internal class TextureCacheDataHelpers
    {
        /// <summary>
        /// The leading slash is needed because LoadTextSync appends this path directly to the
        /// streaming assets path. Save passes the same string to File.Exists and JsonUtils as is.
        /// </summary>
        private static readonly string strFilePath = "/TerrainModulePlugin/TextureCacheData.json";

        internal static List<TextureDataCommon> ReadTextureCacheDataFile()
        {
            var ndrIdToTextureDataMap = new List<TextureDataCommon>();
            // LoadTextSync returns null when the load reports an error, so an unreadable file
            // skips the parse step and is logged and returns the empty list like an empty one.
            var text = AssetUtils.LoadTextSync(strFilePath);
            var json = text == null ? null : JsonMapper.ToObject(text);
            // A missing, unparsable or empty document is logged and yields an empty list instead
            // of null.
            if (JsonData.IsNullOrEmpty(json))
            {
                Debug.LogError("json is Empty !");
                return ndrIdToTextureDataMap;
            }

            // A document without the array key also yields an empty list, so callers never receive
            // null.
            if (!json.ContainsKey("TextureData"))
            {
                Debug.LogError("TextureData is not ContainsKey!");
                return ndrIdToTextureDataMap;
            }

            var textureDatas = json["TextureData"];
            var count = textureDatas.Count;
            for (var i = 0; i < count; i++)
            {
                var jsonData = textureDatas[i];
                var textureId = jsonData["TextureID"].AsUint;
                // The stored int is cast straight to the enum, so it must use the same numbering
                // that Save writes with (int)nType.
                var nType = (TextureDataType)jsonData["nType"].AsInt;
                // Blend, Repeat and None entries are logged and skipped. Blend entries that Save
                // writes are therefore dropped when the file is read back here.
                if (TextureDataType.Common != nType)
                {
                    Debug.LogError("TextureDataType.Common != nType …… nType = " + nType);
                    continue;
                }

                var textureData = new TextureDataCommon();
                textureData.nType = nType;
                textureData.strJsonGuid = jsonData["strJsonGuid"].AsString;
                textureData.strName = jsonData["strName"].AsString;
                textureData.uID = jsonData["uID"].AsUint;
                // Keys such as "tilling.x" are single flat property names containing a dot, not
                // nested objects. They must match the names Save writes exactly.
                textureData.tilling.x = jsonData["tilling.x"].AsFloat;
                textureData.tilling.y = jsonData["tilling.y"].AsFloat;
                textureData.offset.x = jsonData["offset.x"].AsFloat;
                textureData.offset.y = jsonData["offset.y"].AsFloat;
                textureData.rotation = jsonData["rotation"].AsFloat;
                // Each GUID key is optional. An absent key leaves the field at its default, and an
                // empty string is turned into null.
                if (jsonData.ContainsKey("strDiffuseGuid"))
                {
                    textureData.strDiffuseGuid = jsonData["strDiffuseGuid"].AsString;
                    if (string.IsNullOrEmpty(textureData.strDiffuseGuid))
                    {
                        textureData.strDiffuseGuid = null;
                    }
                }

                if (jsonData.ContainsKey("strSpecularGuid"))
                {
                    textureData.strSpecularGuid = jsonData["strSpecularGuid"].AsString;
                    if (string.IsNullOrEmpty(textureData.strSpecularGuid))
                    {
                        textureData.strSpecularGuid = null;
                    }
                }

                if (jsonData.ContainsKey("strNormalGuid"))
                {
                    textureData.strNormalGuid = jsonData["strNormalGuid"].AsString;
                    if (string.IsNullOrEmpty(textureData.strNormalGuid))
                    {
                        textureData.strNormalGuid = null;
                    }
                }

                // Entries are added in array order. No check is made for repeated ids.
                ndrIdToTextureDataMap.Add(textureData);
            }

            return ndrIdToTextureDataMap;
        }

        /// <summary>
        /// Each call rewrites the whole file from the given dictionary. Entries not in the
        /// dictionary are not kept.
        /// </summary>
        internal static void SaveTextureCacheDataFile(Dictionary<uint, TextureDataBase> ndrIdToTextureDataMap)
        {
            JsonData jdata = null;
            // if file exists, then just clear it.
            if (File.Exists(strFilePath))
            {
                jdata = JsonUtils.ReadFromFile(strFilePath);
                jdata.Clear();
            }
            else
            {
                jdata = JsonData.CreateEmptyObj();
            }

            var jsonArray = new JsonData();
            foreach (var item in ndrIdToTextureDataMap)
            {
                var jsonItem = new JsonData();
                var textureId = item.Key;
                // The stored TextureID comes from the dictionary key, and uID is written
                // separately from the data itself. The two are not required to match.
                jsonItem["TextureID"] = textureId;
                var textureData = item.Value;
                var nType = textureData.nType;
                jsonItem["nType"] = (int)nType;
                // The numeric type is what Read uses. The type name is written alongside it and is
                // not read back.
                jsonItem["TextureDataType"] = nType.ToString();
                jsonItem["strJsonGuid"] = textureData.strJsonGuid;
                jsonItem["strName"] = textureData.strName;
                jsonItem["uID"] = textureData.uID;
                jsonItem["tilling.x"] = textureData.tilling.x;
                jsonItem["tilling.y"] = textureData.tilling.y;
                jsonItem["offset.x"] = textureData.offset.x;
                jsonItem["offset.y"] = textureData.offset.y;
                jsonItem["rotation"] = textureData.rotation;

                switch (nType)
                {
                    // Empty or null GUIDs are written as "" so each key is always present. Read
                    // converts "" back to null.
                    case TextureDataType.Common:
                    {
                        var commonTextureData = (TextureDataCommon)textureData;
                        if (!string.IsNullOrEmpty(commonTextureData.strDiffuseGuid))
                        {
                            jsonItem["strDiffuseGuid"] = commonTextureData.strDiffuseGuid;
                        }
                        else
                        {
                            jsonItem["strDiffuseGuid"] = "";
                        }

                        if (!string.IsNullOrEmpty(commonTextureData.strSpecularGuid))
                        {
                            jsonItem["strSpecularGuid"] = commonTextureData.strSpecularGuid;
                        }
                        else
                        {
                            jsonItem["strSpecularGuid"] = "";
                        }

                        if (!string.IsNullOrEmpty(commonTextureData.strNormalGuid))
                        {
                            jsonItem["strNormalGuid"] = commonTextureData.strNormalGuid;
                        }
                        else
                        {
                            jsonItem["strNormalGuid"] = "";
                        }

                        break;
                    }
                    case TextureDataType.Blend:
                    {
                        var blendTextureData = (TextureDataBlend)textureData;
                        var dataSurface = blendTextureData.dataSurface;
                        // A mismatched sub-type is only logged. Its fields are still written.
                        if (dataSurface.nType != TextureDataType.Blend)
                        {
                            Debug.LogError("dataSurface.nType != TextureDataType.Blend");
                        }

                        // Surface and sideface data go under prefixed keys, so they sit in the
                        // same flat object as the blend entry's own base fields.
                        jsonItem["nSurfaceType"] = (int)dataSurface.nType;
                        jsonItem["strSurfaceJsonGuid"] = dataSurface.strJsonGuid;
                        jsonItem["strSurfaceName"] = dataSurface.strName;
                        jsonItem["uSurfaceID"] = dataSurface.uID;
                        jsonItem["SurfaceTilling.x"] = dataSurface.tilling.x;
                        jsonItem["SurfaceTilling.y"] = dataSurface.tilling.y;
                        jsonItem["SurfaceOffset.x"] = dataSurface.offset.x;
                        jsonItem["SurfaceOffset.y"] = dataSurface.offset.y;
                        jsonItem["SurfaceRotation"] = dataSurface.rotation;
                        var dataSideface = blendTextureData.dataSideface;
                        if (dataSideface.nType != TextureDataType.Blend)
                        {
                            Debug.LogError("dataSideface.nType != TextureDataType.Blend");
                        }

                        jsonItem["nSidefaceType"] = (int)dataSideface.nType;
                        jsonItem["strSidefaceJsonGuid"] = dataSideface.strJsonGuid;
                        jsonItem["strSidefaceName"] = dataSideface.strName;
                        jsonItem["uSidefaceID"] = dataSideface.uID;
                        jsonItem["SidefaceTilling.x"] = dataSideface.tilling.x;
                        jsonItem["SidefaceTilling.y"] = dataSideface.tilling.y;
                        jsonItem["SidefaceOffset.x"] = dataSideface.offset.x;
                        jsonItem["SidefaceOffset.y"] = dataSideface.offset.y;
                        jsonItem["SidefaceRotation"] = dataSideface.rotation;
                        break;
                    }
                    // Repeat entries get only the base keys plus two log messages. No base-texture
                    // reference is written.
                    case TextureDataType.Repeat:
                    {
                        Debug.LogError("data.nType == TextureDataType.Blend");
                        var textureDataRepeat = (TextureDataRepeat)textureData;
                        Debug.LogError("baseTexture.nType = " + textureDataRepeat.nType);
                        break;
                    }
                    // None entries are written with the shared base keys only.
                    case TextureDataType.None:
                        break;
                }

                jsonArray.Add(jsonItem);
            }

            // The array is attached under "TextureData", which is the key Read requires, before
            // the whole object is written out.
            jdata.Add("TextureData", jsonArray);
            JsonUtils.WriteToFile(jdata, strFilePath);
        }
    }
}
