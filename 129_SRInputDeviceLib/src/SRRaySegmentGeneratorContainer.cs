/*
 * Keeps an ordered list of ray segment generators and hands out the first enabled one, started
 * with the shared raycaster. Add allows one generator per mode and builds it through the mode
 * switch in CreateSegmentGenerator. Remove and RemoveAll drop generators, and
 * GetCurrentRaySegmentGenerator scans them in insertion order. Assign raycaster before calling
 * GetCurrentRaySegmentGenerator, because whatever it holds at that moment is passed to the chosen
 * generator's Start.
 */
using System.Collections.Generic;
using Autofac;
using UnityEngine;


namespace SRInputDeviceLib
{
    [Autofac.RegisterAttribute(Singleton =false)]
    public class SRRaySegmentGeneratorContainer : ISRRaySegmentGeneratorContainer
    {
        #region Internal member
        /// <summary>
        /// Insertion order matters, because earlier-added generators take priority in
        /// GetCurrentRaySegmentGenerator.
        /// </summary>
        private List<ISRRaySegmentGenerator> m_generators = new List<ISRRaySegmentGenerator>();
        private ISRRaycaster m_raycaster;
        #endregion 
        public List<ISRRaySegmentGenerator> generators { get { return m_generators; } }
        public ISRRaycaster raycaster { get { return m_raycaster; } set { m_raycaster = value; } }
        /// <summary>
        /// Returns the first enabled generator in insertion order and calls Start on it every time
        /// it is asked, so repeated calls start the same generator again. It returns null when the
        /// list is empty or none is enabled. For example, with StraightLine disabled and
        /// ProjectileLine enabled, the projectile generator is started and returned.
        /// </summary>
        public ISRRaySegmentGenerator GetCurrentRaySegmentGenerator()
        {
            for (int i = 0, imax = m_generators.Count; i < imax; i++)
            {
                if (m_generators[i].enabled)
                {
                    m_generators[i].Start(m_raycaster);
                    return m_generators[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null and logs a warning when a generator of the same mode is already present;
        /// otherwise it creates the generator, appends it after all existing ones and returns it.
        /// </summary>
        public ISRRaySegmentGenerator Add(SRRaySegmentGeneratorMode mode)
        {
            // check present raysegment generator
            for (int i = 0, imax = m_generators.Count; i < imax; i++)
            {
                if (m_generators[i].mode == mode)
                {
                    Debug.LogWarning("Ray segment generator is already exist.");
                    return null;
                }
            }
            ISRRaySegmentGenerator generator = CreateSegmentGenerator(mode);
            m_generators.Add(generator);
            return generator;
        }
        public void Remove(SRRaySegmentGeneratorMode mode)
        {
            // Matches are collected first and removed in a second pass, because removing inside
            // the index loop would shift later elements down and skip the one after each removal.
            List<ISRRaySegmentGenerator> removedGenerators = new List<ISRRaySegmentGenerator>();
            // find remove target
            for (int i = 0, imax = m_generators.Count; i < imax; i++)
            {
                if (m_generators[i].mode == mode)
                {
                    removedGenerators.Add(m_generators[i]);
                }
            }
            for (int i = 0, imax = removedGenerators.Count; i < imax; i++)
            {                
                m_generators.Remove(removedGenerators[i]);
            }            
            removedGenerators.Clear();
            removedGenerators = null;
        }
        public void RemoveAll()
        {
            for (int i = 0, imax = m_generators.Count; i < imax; i++)
            {
                m_generators[i] = null;
            }
            m_generators.Clear();
        }

        /// <summary>
        /// Maps each of the three known modes to a new generator instance; any other value logs a
        /// warning and yields null.
        /// </summary>
        private ISRRaySegmentGenerator CreateSegmentGenerator(SRRaySegmentGeneratorMode mode)
        {
            ISRRaySegmentGenerator generator = null;
            switch (mode)
            {
                case SRRaySegmentGeneratorMode.StraightLine:
                    {
                        generator = new SRDefaultGenerator() as ISRRaySegmentGenerator;
                    }
                    break;
                case SRRaySegmentGeneratorMode.ProjectileLine:
                    {
                        generator = new SRProjectileGenerator() as ISRRaySegmentGenerator;
                    }
                    break;
                case SRRaySegmentGeneratorMode.ProjectionLine:
                    {
                        generator = new SRProjectionGenerator() as ISRRaySegmentGenerator;
                    }
                    break;
                default:
                    {
                        Debug.LogWarning("Unknown raycast mode.");
                    }
                    break;
            }
            return generator;
        }
    }

}
