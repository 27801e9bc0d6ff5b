/*
 * Plain data holders for a population: each animal's config, position and Euler angles, plus the
 * population's count, formation names and resource config.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AnimalEditor.Common
{
    public class PopulationAnimalInfo
    {
        public AnimalConfig AnimalConfig;
        public Vector3 Position;
        public Vector3 EulerAngles;
    }

    public class PopulationData
    {
        public int Count;
        public List<PopulationAnimalInfo> Animals = new List<PopulationAnimalInfo>();
        public string Formation;
        public string CustomFormationName;
        public string AnimationResourceConfigGuid;
        public AnimalResourceConfig ResourceConfig;
    }
}
