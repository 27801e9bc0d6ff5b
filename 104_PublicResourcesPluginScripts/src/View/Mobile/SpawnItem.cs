/*
 * Singleton that creates UI pieces from prefab resources. Book groups and book items are chosen by
 * an enum that maps to a fixed resource path, and classification items use a single path. Each
 * spawn loads through GarreLor.ResFactory.LoadThirdPluginsRes, places the object under the given
 * parent and resets its local position to zero and its local scale to one. A null parent, or a
 * load that yields nothing, returns null instead of an object.
 */
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Enum;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PublicResourcesPlugin.Scripts.View.Mobile{

 public class SpawnItem:SingleTon<SpawnItem>{

     #region BookGroup路径

     private const string gridBookGroup = "Mobile/PublicResourcesPlugin/DlgGridBookGroup";
     private const string verticalBookGroup = "Mobile/PublicResourcesPlugin/DlgVerticalBookGroup";
     private const string horizontalBookGroup = "Mobile/PublicResourcesPlugin/DlgHorizontalBookGroup";
     #endregion

     #region ClassifyItem路径

     private const string classifyItem = "Mobile/PublicResourcesPlugin/Items/DlgClassificationItems";

     #endregion

     #region BookItem路径

     private const string simpleBookItem = "Mobile/PublicResourcesPlugin/Items/SimpleBookItem";
     private const string detailBookItem = "Mobile/PublicResourcesPlugin/Items/DetailBookItem";
     private const string gridBookItem = "Mobile/PublicResourcesPlugin/Items/GridBookItem";

     #endregion

     #region 实例化BookGroup

     public GameObject SpawnBookGroup(BookGroupType bookGroupType,GameObject parent){
         var tmpParent = parent;
         var tmpPath = string.Empty;
         // An enum value without a case leaves the path empty, and the private overload then
         // returns null without loading anything.
         switch (bookGroupType){
             case BookGroupType.Horizontal:
                 tmpPath = horizontalBookGroup;
                 break;
             case BookGroupType.Vertical:
                 tmpPath = verticalBookGroup;
                 break;
             case BookGroupType.Grid:
                 tmpPath = gridBookGroup;
                 break;
         }
         return SpawnBookGroup(tmpParent, tmpPath);
     }

     private GameObject SpawnBookGroup(GameObject parent,string prefabPath){
         GameObject go = null;
         // Both a live parent and a path are required; Unity's bool check on parent also rejects a
         // destroyed object.
         if (parent && !string.IsNullOrEmpty(prefabPath)){
             go = GarreLor.ResFactory.LoadThirdPluginsRes(prefabPath);
             if (go){
                 // SetParent keeps the world position by default, so the local position and scale
                 // are reset afterwards to place the object at the parent's origin at unit size.
                 go.transform.SetParent(parent.transform);
                 go.transform.localPosition = Vector3.zero;
                 go.transform.localScale = Vector3.one;
             }
         }
         return go;
     }
     #endregion

     #region 实例化CategroyItem

     public GameObject SpawnClassifyItem(GameObject parent){
         GameObject go = null;
         // The path is a constant here, so only the parent is checked before loading.
         if (parent){
             go = GarreLor.ResFactory.LoadThirdPluginsRes(classifyItem);
             if (go){
                 go.transform.SetParent(parent.transform);
                 go.transform.localPosition = Vector3.zero;
                 go.transform.localScale = Vector3.one;
             }
         }
         return go;
     }

     #endregion

     #region 实例化BookItem

     public GameObject SpawnBookItem(BookItemType bookItemType, GameObject parent){
         var tmpParent = parent;
         var tmpPath = string.Empty;
         // Same mapping scheme as book groups: Simple, Detail and Grid each select their item
         // prefab, and other values give null.
         switch (bookItemType){
             case BookItemType.Simple:
                 tmpPath = simpleBookItem;
                 break;
             case BookItemType.Detail:
                 tmpPath = detailBookItem;
                 break;
             case BookItemType.Grid:
                 tmpPath = gridBookItem;
                 break;
         }
         return SpawnBookItem(tmpParent, tmpPath);
     }

     private GameObject SpawnBookItem(GameObject parent, string prefabPath){
         GameObject go = null;
         if (parent && !string.IsNullOrEmpty(prefabPath)){
             go = GarreLor.ResFactory.LoadThirdPluginsRes(prefabPath);
             if (go){
                 go.transform.SetParent(parent.transform);
                 go.transform.localPosition = Vector3.zero;
                 go.transform.localScale = Vector3.one;
             }
         }
         return go;
     }

     #endregion
 }

}
