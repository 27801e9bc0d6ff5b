/*
 * Records decoration edits and distant-view edits as commands that can be redone with Execute and
 * undone with UnExecute. UnRedoDecorateAction snapshots the affected decorations when it is built:
 * id, guid and placement for place, clone, clear and replace, or old and new transforms keyed by
 * terrain-map id for rotate, scale and move. Execute reapplies the change through the TerrainMap
 * singleton, and UnExecute applies the inverse. Each constructor fills a different set of fields,
 * so the action passed in must be one the chosen constructor prepares for. UnRedoVRViewAction
 * keeps the view state before and after an edit and hands one or the other to the
 * DistanceViewManager instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VoxelTerrainCore;
using TerrainCommon;

namespace VoxTerrainLogic
{
    class UnRedoDecorateAction : ICommand
    {
        /// <summary>
        /// Snapshots used by Place, Clone and Clear; only the first constructor fills them. The
        /// field is public so a caller can prune it with RemoveEffctedObjectsBy after construction.
        /// </summary>
        public DecorationActionData[] effectedObjects;
        /// <summary>
        /// Decorations that Replace removes on redo and restores on undo; only the second
        /// constructor fills them.
        /// </summary>
        DecorationActionData[] replaceObjects;
        /// <summary>
        /// Decorations that Replace adds on redo and removes on undo; only the second constructor
        /// fills them.
        /// </summary>
        DecorationActionData[] newObjects;        
        VoxelTerrainCore.DecorateAction decorateAction;
        /// <summary>
        /// Rebuilds effectedObjects without every entry whose id matches, keeping the order of the
        /// rest, and returns how many remain. For example, ids {3,5,3} with id 3 leave {5} and
        /// return 1. A return of 0 means this command no longer touches any decoration.
        /// </summary>
        public int RemoveEffctedObjectsBy(int id)
        {
            int len = effectedObjects.Length;
            List<DecorationActionData> u_data = new List<DecorationActionData>();
            for(int i=0;i<len;++i)
            {
                if(effectedObjects[i].id != id)
                {
                    u_data.Add(effectedObjects[i]);
                }
            }
            effectedObjects = u_data.ToArray();
            return effectedObjects.Length;
        }

        /// <summary>
        /// Stores placement, guid and id so a decoration can be re-created later from the template
        /// registry even after the live object is gone; _oldId is always set to -1 here.
        /// </summary>
        void CopyDecorationData(VoxelTerrainCore.DecorationObject obj, out DecorationActionData data)
        {
            data = new DecorationActionData();            
            data.placeInfo = obj.PlaceInfo;
            data.guid = obj.Guid;
            data.id = obj.ID;
            data._oldId = -1;            
        }
        /// <summary>
        /// Old and new transforms for rotate, scale and move, keyed by terrain-map id. Execute and
        /// UnExecute resolve the current GameObject from this id on each call instead of keeping a
        /// GameObject reference.
        /// </summary>
        Dictionary<int, newOrold_DecorationInfo> ThreeAxisDecorationInfo = new Dictionary<int, newOrold_DecorationInfo>();
        /// <summary>
        /// Builds a command for Place, Clone or Clear, where the whole object set is added or
        /// removed as one unit.
        /// </summary>
        public UnRedoDecorateAction(VoxelTerrainCore.DecorationObject[] objects, VoxelTerrainCore.DecorateAction action)
        {
            effectedObjects = new DecorationActionData[objects.Length];
            for (int i = 0; i < objects.Length; ++i)
            {
                effectedObjects[i] = new DecorationActionData();
                CopyDecorationData(objects[i], out effectedObjects[i]);
            }
            decorateAction = action;    
      
        }
        /// <summary>
        /// Builds a command for Replace; both sets are snapshotted up front so either direction can
        /// be rebuilt.
        /// </summary>
        public UnRedoDecorateAction(VoxelTerrainCore.DecorationObject[] Replaceobjects, VoxelTerrainCore.DecorationObject[] Newobjects, VoxelTerrainCore.DecorateAction action)
        {
            replaceObjects = new DecorationActionData[Replaceobjects.Length];
            for (int i = 0; i < Replaceobjects.Length; i++)
            {
                replaceObjects[i] = new DecorationActionData();
                CopyDecorationData(Replaceobjects[i], out replaceObjects[i]);
            }

            newObjects = new DecorationActionData[Newobjects.Length];
            for (int i = 0; i < Newobjects.Length; i++)
            {
                newObjects[i] = new DecorationActionData();
                CopyDecorationData(Newobjects[i], out newObjects[i]);
            }

            decorateAction = action;
        }

        /// <summary>
        /// Builds a command for Rotate, Scale or MovePos. Null keys and objects for which the
        /// terrain map returns id -1 are dropped. If two GameObjects resolve to the same id, the
        /// first one met in dictionary enumeration keeps its entry.
        /// </summary>
        public UnRedoDecorateAction(Dictionary<GameObject, newOrold_DecorationInfo> effectedObjectsInfo, VoxelTerrainCore.DecorateAction action)
        {
            ThreeAxisDecorationInfo.Clear();
            foreach (KeyValuePair<GameObject, newOrold_DecorationInfo> it in effectedObjectsInfo)
            {

                if (it.Key != null)
                {
                    int id = VoxelTerrainCore.TerrainMap.GetInstance().GetIdByObject(it.Key);
                    if (id != -1 && !ThreeAxisDecorationInfo.ContainsKey(id))
                    {
                        ThreeAxisDecorationInfo[id] = it.Value;
                    }
                }
            }
            decorateAction = action;
        }

        /// <summary>
        /// Applies the recorded change in the redo direction; the notification is sent before any
        /// map change.
        /// </summary>
        public override void Execute()
        {
            NotifyOnDecorationUndoRedo();
            switch (decorateAction)
            {
                case VoxelTerrainCore.DecorateAction.Place:
                case VoxelTerrainCore.DecorateAction.Clone:
                    {
                        for (int i = 0; i < effectedObjects.Length; ++i)
                        {
                            // Passes the recorded id back so the re-created decoration gets the
                            // same id that Clear and undo look it up by.
                            TerrainMap.GetInstance().AddDecorationById(effectedObjects[i].placeInfo, effectedObjects[i].guid, DecorationTemplateMgr.GetInstance().GetTemplate(effectedObjects[i].guid), effectedObjects[i].id);
                        }
                    }
                    break;
                case VoxelTerrainCore.DecorateAction.Clear:
                    {
                        for (int i = 0; i < effectedObjects.Length; ++i)
                        {
                            TerrainMap.GetInstance().RemoveDecoration(effectedObjects[i].id);
                        }
                    }
                    break;
                // Rotate and Scale share identical code: both write scale, rotation and position
                // from newInfo, while MovePos writes only position.
                case VoxelTerrainCore.DecorateAction.Rotate:
                    {
                        foreach (KeyValuePair<int, newOrold_DecorationInfo> it in ThreeAxisDecorationInfo)
                        {
                            // Entries with id -1 are already excluded by the constructor. Objects
                            // the map no longer holds come back as null and are skipped without
                            // error.
                            if (it.Key != -1)
                            {
                                GameObject obj = VoxelTerrainCore.TerrainMap.GetInstance().GetDecorationObj(it.Key);
                                if (obj != null)
                                {
                                    obj.transform.localScale = it.Value.newInfo.Scale;
                                    obj.transform.rotation = it.Value.newInfo.Rotate;
                                    obj.transform.position = it.Value.newInfo.Position;
                                    // Pushes the changed transform back into the terrain map so
                                    // its stored information matches the object.
                                    VoxelTerrainCore.TerrainMap.GetInstance().UpdateDecorationObjMgrInfo(obj as GameObject);
                                }
                            }
                        }
                    }
                    break;
                case VoxelTerrainCore.DecorateAction.Scale:
                    {
                        foreach (KeyValuePair<int, newOrold_DecorationInfo> it in ThreeAxisDecorationInfo)
                        {
                            if (it.Key != -1)
                            {
                                GameObject obj = VoxelTerrainCore.TerrainMap.GetInstance().GetDecorationObj(it.Key);
                                if (obj != null)
                                {
                                    obj.transform.localScale = it.Value.newInfo.Scale;
                                    obj.transform.rotation = it.Value.newInfo.Rotate;
                                    obj.transform.position = it.Value.newInfo.Position;
                                    VoxelTerrainCore.TerrainMap.GetInstance().UpdateDecorationObjMgrInfo(obj as GameObject);
                                }

                            }
                        }
                    }
                    break;
                case VoxelTerrainCore.DecorateAction.MovePos:
                    {
                        foreach (KeyValuePair<int, newOrold_DecorationInfo> it in ThreeAxisDecorationInfo)
                        {
                            if (it.Key != -1)
                            {
                                GameObject obj = VoxelTerrainCore.TerrainMap.GetInstance().GetDecorationObj(it.Key);
                                if (obj != null)
                                {
                                    obj.transform.position = it.Value.newInfo.Position;
                                    VoxelTerrainCore.TerrainMap.GetInstance().UpdateDecorationObjMgrInfo(obj as GameObject);
                                }

                            }
                        }
                    }
                    break;
                // Removes the replaced decorations before adding the new ones, so the map never
                // holds both sets at once.
                case VoxelTerrainCore.DecorateAction.Replace:
                    {
                        for (int i = 0; i < replaceObjects.Length; ++i)
                        {
                            TerrainMap.GetInstance().RemoveDecoration(replaceObjects[i].id);
                        }
                        for (int i = 0; i < newObjects.Length; ++i)
                        {
                            TerrainMap.GetInstance().AddDecorationById(newObjects[i].placeInfo, newObjects[i].guid, DecorationTemplateMgr.GetInstance().GetTemplate(newObjects[i].guid), newObjects[i].id);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Reverses Execute case by case: additions become removals and removals become
        /// re-creations. Transforms are restored from oldInfo, and the same redo/undo notification
        /// is sent first.
        /// </summary>
        public override void UnExecute()
        {
            NotifyOnDecorationUndoRedo();
            switch (decorateAction)
            {
                case VoxelTerrainCore.DecorateAction.Place:
                case VoxelTerrainCore.DecorateAction.Clone:
                    {
                        for (int i = 0; i < effectedObjects.Length; ++i)
                        {
                            TerrainMap.GetInstance().RemoveDecoration(effectedObjects[i].id);
                        }
                    }
                    break;
                case VoxelTerrainCore.DecorateAction.Clear:
                    {
                        for (int i = 0; i < effectedObjects.Length; ++i)
                        {
                            TerrainMap.GetInstance().AddDecorationById(effectedObjects[i].placeInfo, effectedObjects[i].guid, DecorationTemplateMgr.GetInstance().GetTemplate(effectedObjects[i].guid), effectedObjects[i].id);
                        }
                    }
                    break;
                case VoxelTerrainCore.DecorateAction.Rotate:
                    {
                        foreach (KeyValuePair<int, newOrold_DecorationInfo> it in ThreeAxisDecorationInfo)
                        {
                            if (it.Key != -1)
                            {
                                GameObject obj = VoxelTerrainCore.TerrainMap.GetInstance().GetDecorationObj(it.Key);
                                if (obj != null)
                                {
                                    // Restores rotation, scale and position together, so an undo
                                    // also resets components the edit did not change.
                                    obj.transform.rotation = it.Value.oldInfo.Rotate;
                                    obj.transform.localScale = it.Value.oldInfo.Scale;
                                    obj.transform.position = it.Value.oldInfo.Position;
                                    VoxelTerrainCore.TerrainMap.GetInstance().UpdateDecorationObjMgrInfo(obj as GameObject);
                                }

                            }
                        }
                    }
                    break;
                case VoxelTerrainCore.DecorateAction.Scale:
                    {
                        foreach (KeyValuePair<int, newOrold_DecorationInfo> it in ThreeAxisDecorationInfo)
                        {
                            if (it.Key != -1)
                            {
                                GameObject obj = VoxelTerrainCore.TerrainMap.GetInstance().GetDecorationObj(it.Key);
                                if (obj != null)
                                {
                                    obj.transform.rotation = it.Value.oldInfo.Rotate;
                                    obj.transform.localScale = it.Value.oldInfo.Scale;
                                    obj.transform.position = it.Value.oldInfo.Position;
                                    VoxelTerrainCore.TerrainMap.GetInstance().UpdateDecorationObjMgrInfo(obj as GameObject);
                                }

                            }
                        }
                    }
                    break;
                case VoxelTerrainCore.DecorateAction.MovePos:
                    {
                        foreach (KeyValuePair<int, newOrold_DecorationInfo> it in ThreeAxisDecorationInfo)
                        {
                            if (it.Key != -1)
                            {
                                GameObject obj = VoxelTerrainCore.TerrainMap.GetInstance().GetDecorationObj(it.Key);
                                if (obj != null)
                                {
                                    obj.transform.position = it.Value.oldInfo.Position;
                                    VoxelTerrainCore.TerrainMap.GetInstance().UpdateDecorationObjMgrInfo(obj as GameObject);
                                }

                            }
                        }
                    }
                    break;
                case VoxelTerrainCore.DecorateAction.Replace:
                    {
                        // Runs in the opposite order to Execute: the new decorations are removed
                        // first, then the replaced ones are re-created under their recorded ids.
                        for (int i = 0; i < newObjects.Length; ++i)
                        {
                            TerrainMap.GetInstance().RemoveDecoration(newObjects[i].id);
                        }
                        for (int i = 0; i < replaceObjects.Length; ++i)
                        {
                            TerrainMap.GetInstance().AddDecorationById(replaceObjects[i].placeInfo, replaceObjects[i].guid, DecorationTemplateMgr.GetInstance().GetTemplate(replaceObjects[i].guid), replaceObjects[i].id);
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Sends the shared redo/undo decoration message through NotifyCenter on every Execute and
        /// UnExecute call, whatever the action.
        /// </summary>
        void NotifyOnDecorationUndoRedo()
        {
            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_RedoUndoDecoration);
        }
    }


    /// <summary>
    /// Undoable distant-view edit. Redo applies the state captured after the edit, and undo applies
    /// the state captured before it, through the same Do routine.
    /// </summary>
    class UnRedoVRViewAction : ICommand
    {
        /// <summary>
        /// Stores the state after the edit; the comment reads as the data of the decoration placed
        /// now.
        /// </summary>
        VRViewData_UnRedo CurUnReDoData;//当前放置装饰物的数据
        VRViewData_UnRedo PreUnReDoData;//以前的装饰物的数据

        VRViewData_Action Action;//当前工具栏Action
       
        /// <summary>
        /// Builds new VRViewData_UnRedo instances from both arguments, so the command holds its own
        /// objects rather than the caller's.
        /// </summary>
        public UnRedoVRViewAction(VRViewData_UnRedo cur, VRViewData_UnRedo pre, VRViewData_Action action)
        {
            CurUnReDoData = new VRViewData_UnRedo(cur);
            PreUnReDoData = new VRViewData_UnRedo(pre);
            Action = action;
        }

        public override void Execute()
        {
            Do(CurUnReDoData, Action);
        }

        public override void UnExecute()
        {
            Do(PreUnReDoData, Action);

        }

        /// <summary>
        /// The branch tests the Action field rather than the action parameter; both callers pass
        /// that same field, so the result does not change. Replace and HandleOperate rebuild the
        /// view, while every other action only sets its height and rotation.
        /// </summary>
        void Do(VRViewData_UnRedo data, VRViewData_Action action)
        {
            if((Action == VRViewData_Action.Replace) || (Action == VRViewData_Action.HandleOperate))
            {
                // isYj chooses creation from a template prefab and template info; otherwise the
                // view is built from its guid by path.
                if(data.isYj)
                {
                    GameObject prebObj = DecorationTemplateMgr.GetInstance().GetTemplate(data.CurGuid);
                    // Height and rotation are truncated toward zero by the int casts: for example,
                    // 2.7 becomes 2 and -2.7 becomes -2.
                    DistanceViewManager._Instance.CreateView_YJ_Online(data.CurGuid,data.CurTemplateInfo, prebObj, (int)data.Position.y, (int)data.nRotate_y);
                  

                }
                else
                {
                    DistanceViewManager._Instance.CreateViewByPath(data.CurGuid, data.isYj, (int)data.Position.y, (int)data.nRotate_y);
                }
               
            }
            else 
            {
                // Height and rotation are set as two separate calls, each told whether the isYj
                // view is meant. Unlike the creation calls, the rotation is passed here without an
                // int cast.
                DistanceViewManager._Instance.SetHightByRedoUndo((int)data.Position.y,data.isYj);
                DistanceViewManager._Instance.SetRotateByRedoUndo(data.nRotate_y, data.isYj);
            }
        }
    }
}
