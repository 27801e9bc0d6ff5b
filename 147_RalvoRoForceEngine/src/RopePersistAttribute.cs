/*
 * Marker attribute with no members or constructor arguments.
 */
using System;
using LabFramework;

namespace RalvoRo.ForceEngine
{
    public class RopePersistAttribute : System.Attribute
    {
        public RopePersistAttribute() { }
    }
}
