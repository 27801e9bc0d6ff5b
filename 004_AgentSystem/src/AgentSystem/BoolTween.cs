/*
 * Declares a predicate-style delegate that takes a GameObject and returns a bool.
 */
using UnityEngine;

namespace AgentSystem
{
    public delegate bool BoolDelegate(GameObject go);
}
