// Part of the Unity engine stand-in (stubs/UnityEngine): LineRenderer, as 129's laser pointer sets its end. Nothing is
// drawn; the line keeps its points as data.
namespace UnityEngine
{
    public partial class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }
}
