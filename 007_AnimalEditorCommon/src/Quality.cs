/*
 * Serializable quality levels, ordered from Fastest through Simple to Best.
 */
using UnityEngine;

namespace AnimalEditor.Common
{
    [System.Serializable]
    public enum Quality
    {
        Fastest,
        Simple,
        Best
    }
}
