/*
 * Groups the assets and external data strings that belong to one resource Guid.
 */
using System;
using System.Collections.Generic;

namespace GUISceneManager
{
    public class DependentResource:IEquatable<DependentResource>
    {
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<Asset> Assets { get; set; } = new List<Asset>();
        public List<string> ExternalsData { get; set; }=new List<string>();
        public string Guid { get; set; }

        public bool Equals(DependentResource other)
        {
            if (other == null)
                return false;
            // Only Guid is compared, so Assets and ExternalsData never affect equality.
            return Guid == other.Guid;
        }
    }
}
