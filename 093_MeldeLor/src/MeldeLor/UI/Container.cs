using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// A content container manager
    /// </summary>
    public class Container : MonoBehaviour
    {

    }
}
