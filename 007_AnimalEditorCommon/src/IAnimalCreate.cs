/*
 * Contract for building an animal from either config type; the controller and result come back
 * through a callback, and each call returns an Action.
 */
using UnityEngine;
using System;

namespace AnimalEditor.Common
{
    public interface IAnimalCreate
    {
        Action CreateAnimalByConfig(AnimalConfig animalCfg, Action<IAnimalController, AsyncResult> onCreateFinish, ProgressAction progressAction);
        Action CreateAnimalByResourceConfig(AnimalResourceConfig animalCfg, Action<IAnimalController, AsyncResult> onCreateFinish, ProgressAction progressAction = null);
    }
}
