/*
 * Moves static sky effect objects between the scene and saved data. SetData places a spawned
 * object from a StaticSkyEffectData record and tags it with a StaticSkyEffect carrying the
 * record's guid. GetData rebuilds records from every tagged object it finds, so the tag links the
 * two directions.
 */
using System;
using System.Collections.Generic;
using quadario.Weather.Common;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace quadario.Weather.StaticSkybox
{
    public class EffectCtrl
    {
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="obj">游戏物体</param>
        /// <param name="effect">特效数据</param>
        public void SetData(GameObject obj, StaticSkyEffectData effect)
        {
            // Parenting happens before the transform is written, so a camera-bound effect's local
            // position and scale are relative to the main camera.
            if (effect.isBindCamera)
                obj.transform.parent = Camera.main.transform;
            obj.transform.localPosition = effect.position;
            obj.transform.eulerAngles = effect.rotation;
            obj.transform.localScale = effect.scale;
            var e = obj.AddComponent<StaticSkyEffect>();
            e.guid = effect.guid;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public List<StaticSkyEffectData> GetData()
        {
            var objs = UObject.FindObjectsOfType<StaticSkyEffect>();
            var datas = new List<StaticSkyEffectData>();
            // With no tagged objects the result is null, not an empty list.
            if (objs!=null&&objs.Length!=0)
            {
                foreach (var e in objs)
                {
                    datas.Add(new StaticSkyEffectData()
                    {
                        guid = e.guid,
                        position = e.gameObject.transform.localPosition,
                        rotation = e.gameObject.transform.eulerAngles,
                        scale = e.gameObject.transform.localScale,
                        isBindCamera = e.transform.parent == Camera.main.transform
                    });
                }
 
            }else
            {
                return null;
            }
            return datas;
        }
        
        

    }

}
