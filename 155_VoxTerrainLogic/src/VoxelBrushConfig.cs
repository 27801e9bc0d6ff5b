/*
 * Loads brush definitions from an XML file in the streaming assets folder into a dictionary keyed
 * by brush index. Each Brush element under Root gives an index, a name and a list of Property
 * elements. Each Property has a numeric type and an optional comma separated list of integer
 * parameters. GetBrushInfo then looks up a brush by its index.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace VoxTerrainLogic
{
    public class BrushProperty
    {
        public EM_BrushPropertyType eType;
        public int[] szParam;
    }

    public class BrushInfo
    {
        public int nIndex;
        public string strName;
        public List<BrushProperty> lstBrushProperty = new List<BrushProperty>();
    }

    public class VoxelBrushConfig
    {
          
        Dictionary<int, BrushInfo> m_dicBrushInfo = new Dictionary<int, BrushInfo>();
        public Dictionary<int,BrushInfo> dicBrushInfo
        {
            get
            {
                return m_dicBrushInfo;
            }
        }
          
        public void Load()
        {
            string strFilePath = Application.streamingAssetsPath + "/TerrainUIPlugin/VoxelBrush.xml";
            XmlDocument xmlDoc = new XmlDocument();
            // A null XmlResolver stops the parser from fetching external resources that the file
            // refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strFilePath);
			
            XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
            LoadBrush(xmlNode);
        }
	  
        void LoadBrush(XmlNode node)
        {
            foreach(XmlElement element in node.SelectNodes("Brush"))
            {
                BrushInfo brushInfo = new BrushInfo();
                // A missing or non-numeric Index attribute makes Convert.ToInt32 throw a
                // FormatException.
                brushInfo.nIndex = Convert.ToInt32(element.GetAttribute("Index"));
                brushInfo.strName = element.GetAttribute("Name");
                LoadBrushProperty(element, brushInfo.lstBrushProperty);
                // Add throws on a duplicate index, including indexes added by an earlier Load on
                // the same instance.
                m_dicBrushInfo.Add(brushInfo.nIndex, brushInfo);
            }
        }
	  
	  
        void LoadBrushProperty(XmlElement elementParent, List<BrushProperty> lstBrushProperty)
        {
            foreach (XmlElement element in elementParent.SelectNodes("Property"))
            {
                BrushProperty brushProperty = new BrushProperty();
                // Any integer in Type is accepted as the enum value, even one with no named
                // member.
                brushProperty.eType = (EM_BrushPropertyType)Convert.ToInt32(element.GetAttribute("Type"));
                string strParamList = element.GetAttribute("Param");
                // An empty or missing Param leaves szParam null, so readers must handle null.
                // Example: "3,0,12" becomes {3, 0, 12}.
                if (strParamList.Length > 0)
                {
                    string[] lstParam = strParamList.Split(',');
                    brushProperty.szParam = new int[lstParam.Length];
                    for (int i = 0; i < lstParam.Length; ++i )
                    {
                        brushProperty.szParam[i] = Convert.ToInt32(lstParam[i]);
                    }
                }
                lstBrushProperty.Add(brushProperty);
                
            }
        }

        /// <summary>
        /// Returns null for an index that was not loaded.
        /// </summary>
        public BrushInfo GetBrushInfo(int nIndex)
        {
            if(m_dicBrushInfo.ContainsKey(nIndex))
            {
                return m_dicBrushInfo[nIndex];
            }
            return null;
        }
      
    }

}
