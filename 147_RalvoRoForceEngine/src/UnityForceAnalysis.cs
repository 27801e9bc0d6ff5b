using System.Collections.Generic;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// The forces acting on one rigid body, by id (gravity, collision support and friction, external forces), in the
    /// order they were added; adding an id again replaces its force.
    /// </summary>
    internal class UnityForceAnalysis
    {
        private readonly UnityRigidbodyComponent owner;
        private readonly List<ForceData> forces = new List<ForceData>();

        public UnityForceAnalysis(UnityRigidbodyComponent owner)
        {
            this.owner = owner;
        }

        public void AddForceData(ForceData data)
        {
            int index = forces.FindIndex(f => f.forceId == data.forceId);
            if (index >= 0)
            {
                forces[index] = data;
            }
            else
            {
                forces.Add(data);
            }
        }

        public bool RemoveForceData(string forceId)
        {
            return forces.RemoveAll(f => f.forceId == forceId) > 0;
        }

        public IEnumerable<ForceData> GetForces()
        {
            return forces.ToArray();
        }
    }
}
