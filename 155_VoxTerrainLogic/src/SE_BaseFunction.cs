/*
 * Static helpers for camera picking and coordinate conversion. Every mouse variant forwards
 * Input.mousePosition to CamareRaycast, which casts one physics ray from the camera through a
 * screen point and reports the first collider hit on the given layers. A distance of 0 selects the
 * default of 2000 units. GetBounds merges the renderer bounds of an object hierarchy into one box,
 * leaving out renderers that belong to particle systems.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace VoxTerrainLogic
{
    public class SE_BaseFunction
    {
        /// <summary>
        /// Default ray length, used whenever a caller passes an nDstn of 0.
        /// </summary>
        public const float raycastDistance = 2000;
        public static Camera _main;
        public static GameObject _editorObjectParent;

        /// <summary>
        /// Stores the camera in _main; the raycast helpers here take their camera as a parameter
        /// instead.
        /// </summary>
        public static void SetBaseParam(Camera main)
        {
            _main = main;
        }

        public static bool CamareRaycast(Camera camera, Vector3 intPutScreenPoint, out Vector3 hitPos, LayerMask layerMask, bool isCreatMesh = false)
        {
            GameObject gHitGameObject = null;
            return CamareRaycast(camera, intPutScreenPoint,  out gHitGameObject, out hitPos, layerMask, 0, isCreatMesh);
        }

        public static bool CamareMouseRaycast(Camera camera, out Vector3 hitPos, LayerMask layerMask, bool isCreatMesh = false)
        {
            GameObject gHitGameObject = null;
            return CamareRaycast(camera, Input.mousePosition,  out gHitGameObject, out hitPos, layerMask,0, isCreatMesh);
        }

        public static bool CamareMouseRaycast(Camera camera, out GameObject hitObj, LayerMask layerMask, bool isCreatMesh = false)
        {
            Vector3 hitPos = Vector3.zero;
            return CamareRaycast(camera, Input.mousePosition, out hitObj, out hitPos, layerMask, 0, isCreatMesh);
        }

        public static bool CamareMouseRaycast(Camera camera, out GameObject hitObj, out Vector3 hitPos, LayerMask layerMask, int nDstn = 0, bool isCreatMesh = false)
        {
            return CamareRaycast(camera, Input.mousePosition, out hitObj, out hitPos, layerMask,nDstn, isCreatMesh);
        }

        /// <summary>
        /// The out values are set to null and Vector3.zero before any early return, so callers can
        /// read them on failure. Example: nDstn 500 casts 500 units, and nDstn 0 casts 2000.
        /// </summary>
        public static bool CamareRaycast(Camera camera, Vector3 intPutScreenPoint,  out GameObject hitObj, out Vector3 hitPos, LayerMask layerMask, int nDstn = 0, bool isCreatMesh = false)
        {
            hitPos = Vector3.zero;
            hitObj = null;
            // A missing camera counts as no hit rather than throwing.
            if (camera == null)
            {
                return false;
            }
            Ray ray = camera.ScreenPointToRay(intPutScreenPoint);

            RaycastHit hit;
            float raycastDis = nDstn;
            if (nDstn == 0)
            {
                raycastDis = raycastDistance;
            }
            // Physics.Raycast reports only the closest hit along the ray, so the object in front
            // is picked.
            if (Physics.Raycast(ray, out hit, raycastDis, layerMask))
            {
                hitObj = hit.collider.gameObject;
                hitPos = hit.point;    
                return true;
            }
            hitObj = null;
            hitPos = Vector3.zero;
            return false;
        }
	
        public static bool CamareMouseRaycastForEnv(Camera camera,  out GameObject hitObj, out Vector3 hitPos, LayerMask layerMask, int nDstn = 0)
        {
			
            return CamareRaycastForEnv(camera,Input.mousePosition,out hitObj,out hitPos,layerMask,nDstn);
        }

        /// <summary>
        /// Follows the same steps as CamareRaycast but has no mesh flag.
        /// </summary>
        public static bool CamareRaycastForEnv(Camera camera,Vector3 intPutScreenPoint, out GameObject hitObj, out Vector3 hitPos, LayerMask layerMask, int nDstn = 0)
        {
            hitPos = Vector3.zero;
            hitObj = null;
            if (camera == null)
            {
                return false;
            }
            Ray ray = camera.ScreenPointToRay(intPutScreenPoint);

            RaycastHit hit;
            float raycastDis = nDstn;
            if (nDstn == 0)
            {
                raycastDis = raycastDistance;
            }
            if (Physics.Raycast(ray, out hit, raycastDis, layerMask))
            {
                hitObj = hit.collider.gameObject;
                hitPos = hit.point;    
                return true;
            }
            hitObj = null;
            hitPos = Vector3.zero;
            return false;
        }


        /// <summary>
        /// The four converters pass straight to the matching Camera method; ScreenToWorldPoint and
        /// ViewportToWorldPoint read the z of the point as the distance from the camera.
        /// </summary>
        public static Vector3 WorldPoint2ScreenPoint(Camera camera, Vector3 point)
        {
            return camera.WorldToScreenPoint(point);
        }

        public static Vector3 ScreenPoint2WorldPoint(Camera camera, Vector3 point)
        {
            return camera.ScreenToWorldPoint(point);
        }

        public static Vector3 WorldPoint2ViewportPoint(Camera camera, Vector3 point)
        {
            return camera.WorldToViewportPoint(point);
        }

        public static Vector3 ViewportPoint2WolrdPoint(Camera camera, Vector3 point)
        {
            return camera.ViewportToWorldPoint(point);
        }   

        /// <summary>
        /// The transform's own position is not used; the box comes only from renderers found by
        /// GetComponentsInChildren, which also covers the object itself.
        /// </summary>
        public static Bounds GetBounds(Transform transform)
        {
            Transform tNode = transform;
            Vector3 center = Vector3.zero;

            Renderer[] meshRenders = tNode.GetComponentsInChildren<Renderer>();
            List<Renderer> meshRendererList = new List<Renderer>();
            for (int i = 0; i < meshRenders.Length; i++)
            {
                // Renderers on objects that also carry a ParticleSystem are skipped, so particle
                // extents do not enlarge the box.
                if (meshRenders[i].GetComponent<ParticleSystem>() != null)
                    continue;
                meshRendererList.Add(meshRenders[i]);
            }
            meshRenders = meshRendererList.ToArray();

            foreach (Renderer r in meshRenders)
            {
                // Averaging the centers gives a start point inside the union of all the boxes,
                // while starting from Vector3.zero would stretch the result out to the world
                // origin. Example: centers (0,0,0) and (4,0,0) give a start of (2,0,0).
                center += r.bounds.center;
            }
            // With no renderers the result is a zero-size box at the origin.
            if (meshRenders.Length > 0)
                center /= meshRenders.Length;

            Bounds bounds = new Bounds(center, Vector3.zero);
            foreach (Renderer r in meshRenders)
            {
                bounds.Encapsulate(r.bounds);
            }

            return bounds;
        }
    
        
    }

}
