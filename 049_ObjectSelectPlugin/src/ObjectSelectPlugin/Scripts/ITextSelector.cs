/*
 * Declares two events that hand a listener lists of ObjectData, one for a box selection and one
 * for dragging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObjectSelectPlugin.Scripts
{
    public interface ITextSelector
    {
        event Action<List<ObjectData>> selectTextHandler;               //框选
        event Action<List<ObjectData>> dragTextHandler;                 //拖动
    }
}
