/*
 * Pairs a BaseData record with the Unity GameObject that shows it. Create puts an already assigned
 * Root under a parent, SyncData copies the object's current transform back into Data, and Destroy
 * removes the object.
 */
using PriviZo.DataProvider.DataConvert;
using UnityEngine;


namespace PriviZo.DataProvider.BaseData
{
    public class BaseInstance
    {
        private BaseData data;
        public BaseData Data
        {
            get { return data; }
            set { data = value; }
        }

        [Regardless]
        private GameObject root = null;
        [Regardless]
        public GameObject Root
        {
            get { return root; }
            set { root = value; }
        }

        public virtual void SyncData()
        {
            // Does nothing unless both are set, and Data then keeps its earlier values.
            if (this.Root != null && this.Data != null)
            {
                this.Data.LocalPosition = this.Root.transform.localPosition;
                this.Data.LocalRotation = this.Root.transform.localEulerAngles;
                this.Data.LocalScale = this.Root.transform.localScale;

                RectTransform rectfTrans = this.Root.transform.GetComponent<RectTransform>();
                // Only UI objects carry a RectTransform, so the size of a plain object is left as
                // it was.
                if (rectfTrans != null)
                {
                    this.Data.Width = rectfTrans.rect.width;
                    this.Data.Height = rectfTrans.rect.height;
                }
            }
        }

        public virtual void Create(GameObject parent)
        {
            if (this.root != null && parent != null)
            {
                // Passing false keeps the local values, so the object is placed relative to its
                // new parent.
                this.root.transform.SetParent(parent.transform, false);
            }
        }

        public virtual void Destroy()
        {
            if (this.Root != null)
            {
                GameObject.Destroy(this.Root);
            }
        }
    } //end of class BaseInstance
} //end of namespace PriviZo.DataProvider.BaseData
