/*
 * A file picker panel that, on Start, reads every BMP, JPG, GIF and PNG file in folderPath from
 * disk, decodes each into a sprite, and fills a scroll list with clones of a template row. Each
 * row's double click is passed on through the static OnItemDoubleClickEvent with the sprite name,
 * which is the file's full path, and FileItem then calls ClosePanel. folderPath must name a
 * directory by Start, or LoadTexture throws.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MeldeLor.UI
{
    public class SelectablePanel : MonoBehaviour
    {
        GameObject item;
        Transform root;

        [HideInInspector]
        public Color32 hoverColor;
        [HideInInspector]
        public Color32 clickColor;
        [HideInInspector]
        public Color32 selectColor;

        [HideInInspector]
        public string folderPath = "";

        /// <summary>
        /// Static, so one subscription hears double clicks from every panel instance.
        /// </summary>
        public static event System.Action<string> OnItemDoubleClickEvent;

        private void Awake()
        {
            // The template row is found by this fixed hierarchy path, and clones are placed under
            // its parent, the scroll view's Content.
            item = transform.Find("ControlList/Scroll View/Viewport/Content/Item").gameObject;

            root = item.transform.parent;
        }

        void Start()
        {
            LoadTexture(folderPath); 
        }
        private void GetAssetsFromResourcesFolder(string URL) //获取资源
        {
            if (string.IsNullOrEmpty(URL))
            {
                throw new System.ArgumentNullException("路径不能为空");
            }  

            // The path is relative to a Resources folder, and each sprite keeps its asset name
            // rather than a disk path.
            var items = Resources.LoadAll<Sprite>(URL);  //这是相对于路径Assets/Resources/...来设置的  

            if (items.Length < 1)
            {
                throw new System.ArgumentNullException("items 为空");
            }

            for (int i = 0; i < items.Length; i++)
            {
                var instance = Instantiate(item, root);
                instance.SetActive(true);
                var fileItem = instance.GetComponent<FileItem>();

                fileItem.onDoubleClickEvent += FileItem_onDoubleClickEvent;//增加双击事件

                fileItem.SetFile(items[i], items[i].name);
            }
        }

        private void LoadTexture(string path) //加这个函数是为了能够动态得到引擎外部的图片
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new System.ArgumentNullException("路径不能为空");
            }
            List<Texture2D> texture = new List<Texture2D>();  //创建一个生成的object对象

            List<string> item = new List<string>();  //用来存放读取到的图片地址

            string fileType = @"*.BMP|*.JPG|*.GIF|*.PNG";  //可读取的文件类型

            string[] t = fileType.Split('|');  //去读取四个Type
            // The pattern string splits into four entries, with one Directory.GetFiles call for
            // each, so the loop count of 4 has to match that list.
            for (int i = 0; i < 4; i++)
            {
                string[] address = Directory.GetFiles(path, t[i]);  //按类型读取文件
                for (int j = 0; j < address.Length; j++)
                {
                    item.Add(address[j]);  //把地址放进String中去
                }
            }

            if (item == null)  //如果没找到返回默认值
            {
                return;
            }

            for (int i = 0; i < item.Count; i++)  //遍历图片地址并实例化
            {
                // LoadImage resizes the 100 by 100 placeholder to the image's real size, so the
                // sprite below covers the whole picture.
                Texture2D texture2D = new Texture2D(100, 100);  //序列化texture
                texture2D.LoadImage(getImageByte(item[i]));  //读取image的地址并加载到2Dtexture中
                // Naming the texture with its full path is what lets the double click event carry
                // the path.
                texture2D.name = item[i];  //定义texture的名称
                texture.Add(texture2D);  //texture2D中传的是路径  通过texture2D.name给item[i]传递真正的图片路径
            }

            for (int i = 0; i < texture.Count; i++)
            {
                var instance = Instantiate(this.item, root);  //实例化

                instance.SetActive(true);  //这两个函数把序列化好的图片放到Content中

                // The rect spans the whole decoded texture, and pivot (0.5, 0.5) centers the
                // sprite.
                Sprite picture = Sprite.Create(texture[i], new Rect(0, 0, texture[i].width, texture[i].height), new Vector2(0.5f, 0.5f));  //init texture 这段代码是把序列化的texture数据 转化为Sprite

                picture.name = texture[i].name;

                var fileItem = instance.GetComponent<FileItem>();

                fileItem.onDoubleClickEvent += FileItem_onDoubleClickEvent;//增加双击事件

                fileItem.SetFile(picture, picture.name); //调用接口  传入序列化好的参数

            }
        }

        private static byte[] getImageByte(string imagePath)  //定义一个读取图片的函数
        {
            // FileShare.ReadWrite allows the file to be opened while another process has it open
            // for writing; the whole file is read into one buffer.
            FileStream files = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);  //直接打开图片 FileStream是Read一个图片

            byte[] imgByte = new byte[files.Length];  //包含了所有的图片信息

            files.Read(imgByte, 0, imgByte.Length);  //把图片信息读取并放进imgByte中

            files.Close();   //关闭图片

            return imgByte;
        }


        private void FileItem_onDoubleClickEvent(string path)
        {
            OnItemDoubleClickEvent?.Invoke(path);
        }
           
        public void ClosePanel()
        {
            Destroy(gameObject);
            Resources.UnloadUnusedAssets();
        }
    }
}
