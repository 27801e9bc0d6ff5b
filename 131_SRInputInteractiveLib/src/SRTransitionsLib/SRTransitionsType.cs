/*
 * Generic one-argument callback; the contravariant T lets a handler written for a base type serve
 * derived types.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SRTransitionsLib
{
    public delegate void TweenCallback<in T>(T value);
}
