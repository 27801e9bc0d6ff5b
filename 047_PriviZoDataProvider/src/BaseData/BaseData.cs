/*
 * Holds the saved state of one placed object: its id, file paths, local position, rotation and
 * scale, a width and height, and an open table of extra properties. BaseInstance fills the
 * transform and size fields from a live GameObject through SyncData. ForwardAdapt and
 * BackwardAdapt are empty virtual hooks that subclasses can override to satisfy ICompatible.
 */
using System;
using System.Collections.Generic;
using PriviZo.DataProvider.DataConvert;
using UnityEngine;


namespace PriviZo.DataProvider.BaseData
{
    [DataStruct]
    public class BaseData : ICompatible, ICloneable
    {
        private string id = string.Empty;
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        private string resFile = string.Empty;
        public string ResFile
        {
            get { return this.resFile; }
            set { this.resFile = value; }
        }

        private string absolutePath = string.Empty;
        public string AbsolutePath
        {
            get { return this.absolutePath; }
            set { this.absolutePath = value; }
        }

        private Vector3 localPosition = Vector3.zero;
        public Vector3 LocalPosition
        {
            get { return this.localPosition; }
            set { this.localPosition = value; }
        }

        /// <summary>
        /// Defaults to one on each axis, so an object whose scale was never set keeps its natural
        /// size instead of shrinking to zero.
        /// </summary>
        private Vector3 localScale = Vector3.one;
        public Vector3 LocalScale
        {
            get { return this.localScale; }
            set { this.localScale = value; }
        }

        /// <summary>
        /// Holds Euler angles in degrees, because SyncData copies localEulerAngles into it.
        /// </summary>
        private Vector3 localRotation = Vector3.zero;
        public Vector3 LocalRotation
        {
            get { return this.localRotation; }
            set { this.localRotation = value; }
        }

        private Vector3 originRotation = Vector3.zero;
        public Vector3 OriginRotation
        {
            get { return this.originRotation; }
            set { this.originRotation = value; }
        }

        /// <summary>
        /// Width and Height stay 0 unless SyncData finds a RectTransform on the instance's root.
        /// </summary>
        private float width = 0;
        public float Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        private float height = 0;
        public float Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>
        /// Starts null, and nothing here creates it, so a caller must assign a dictionary before
        /// adding entries.
        /// </summary>
        private Dictionary<string, object> _extraPropDic;
        public Dictionary<string, object> ExtraPropDic
        {
            get { return this._extraPropDic; }
            set { this._extraPropDic = value; }
        }

        public virtual void ForwardAdapt () { }
        public virtual void BackwardAdapt () { }

        public virtual object Clone()
        {
            return null;
        }
    } //end of class BaseData
} //end of namespace PriviZo.DataProvider.BaseData
