/*
 * Holds a list of AssemblyInfo entries; the public parameterless constructor lets XmlSerializer
 * create it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace GUISceneManager
{
    public class FactoryConfig
    {
        public List<AssemblyInfo> Assemblies;
        public FactoryConfig()
        {
        }
    }

   
}
