/*
 * Declares an empty MonoBehaviour component with no members of its own.
 */
using UnityEngine;

namespace BluePrint
{
public class BPCoroutineManager:MonoBehaviour
{
}

}
