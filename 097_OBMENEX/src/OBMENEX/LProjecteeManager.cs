/*
 * Holds one projectee object per projection type and one layout mapper per image layout format,
 * all created up front in Init and looked up by key. SetProjectee switches the displayed
 * projection: it deactivates the current type's projectee and activates the requested one with a
 * texture. The other methods forward position, rotation, scale, texture updates and texture-name
 * queries to the projectee chosen by the last SetProjectee call, as recorded in m_CurPjType.
 */
using System.Collections.Generic;
using UnityEngine;
//使用协议回调类
using CustomType;

namespace OBMENEX
{
    //投影类管理器
    //1.负责投影对象的初始化，主要是以PANO_PROJECTOR_TYPE为Key的字典列表，用于创建对应的投影类，存储在列表中
    //2.负责输入源的对象的初始化，主要是以IMG_LAYOUT_FORMAT为Key的字典列表，用于创建对应的输入源转换类，存储在列表中
    //3.负责显示对应的投影对象以及输入源处理（ILProjectee接口实现）
    //详细初始化投影对象的方法写在LProjecteeManager，LProjecteeManager负责创建工作
    public class LProjecteeManager : ILProjectee
    {
        //以PANO_PROJECTOR_TYPE为Key的字典列表，用于创建对应的投影类，存储在列表中
        private Dictionary<PROJECT_TYPE, CLProjecteeBase> m_ProjecterList;
        //以IMG_LAYOUT_FORMAT为Key的字典列表，用于创建对应的输入源转换类
        private Dictionary<IMG_LAYOUT_FORMAT, ImgLayout_BaseMapper> m_LayoutMapperList;
        //投影类对象,只要有对象就会显示，当前是哪一类
        private ProjecteeType m_CurPjType;
        //发送设备信息的回调
        public static CustomDeviceUnityEvent m_SeportDeviceCg;

        /// <summary>
        /// Fills both dictionaries first, then replaces the static device event. Building a second
        /// manager swaps in a new event object, so listeners added to the earlier one are not on
        /// it.
        /// </summary>
        public LProjecteeManager()
        {
            //因为需要传递texture2D初始化，所以不能构造函数，所以利用Init代替
            Init();

            //用于发送设备数据
            m_SeportDeviceCg = new CustomDeviceUnityEvent();
        }

        //设置投影对象
        public void SetProjectee(IMG_LAYOUT_FORMAT lformat, PROJECT_TYPE ptype, Texture2D tex)
        {
            //设置当前层投影类
            ProjecteeType _temp;
            // The old projectee is deactivated before the new one is activated; ContainsKey skips
            // a current type that has no registered projectee. The new type is indexed directly,
            // so a ptype with no projectee throws KeyNotFoundException after m_CurPjType has
            // already changed.
            _temp.lformat = lformat;
            _temp.projecttype = ptype;
            //先关闭当前层投影类
            if (m_ProjecterList.ContainsKey(m_CurPjType.projecttype)) m_ProjecterList[m_CurPjType.projecttype].DeActive();
            //设置新层投影类
            m_CurPjType = _temp;
            //调用新层投影类方法
            m_ProjecterList[_temp.projecttype].Active(tex);
        }

        /// <summary>
        /// These forwarders all index by the current projection type and throw KeyNotFoundException
        /// if it is not registered.
        /// </summary>
        public void SetPosition(Vector3 pos) { m_ProjecterList[m_CurPjType.projecttype].SetPosition(pos); }
        public void SetRotation(Vector3 rot) { m_ProjecterList[m_CurPjType.projecttype].SetRotation(rot); }
        public void SetScale(Vector3 scale){ m_ProjecterList[m_CurPjType.projecttype].SetScale(scale); }

        public void UpdateTex(Texture2D tex){ m_ProjecterList[m_CurPjType.projecttype].UpdateTex (tex); }
        //<重载>iOS使用,主要目的是传递视频图像YTex,和UVtex
        public void UpdateTex(Texture2D yTex, Texture2D uTex, int width, int height)
        {
            // Passes the separate Y and UV textures and the frame size straight through to the
            // current projectee.
            m_ProjecterList[m_CurPjType.projecttype].UpdateTex(yTex, uTex, width, height);
        }
        //返回纹理的名称
        public string GetTextureName() {
            return m_ProjecterList[m_CurPjType.projecttype].UpdateGetTexName();
        }

        //初始化自身成员变量
        private void Init()
        {
            //创建投影列表
            m_ProjecterList = new Dictionary<PROJECT_TYPE, CLProjecteeBase>();
            //----创建列表----
            CLProjecteeBase _temp = new CLProjectee_360Panorame();
            // Each projectee supplies its own key through m_Type; Dictionary.Add throws
            // ArgumentException on a repeated key, so every class registered here must report a
            // distinct type.
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_360Panor_Dual();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_180Panorame();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_180Panor_Dual();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_360PanorCylinder();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_360PanorCylinder_Dual();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_180PanorCylinder();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_180PanorCylinder_Dual();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_Plane();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_Plane_Dual();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_Cube();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_Cube_Dual();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_LiGuangPanorame();
            m_ProjecterList.Add(_temp.m_Type, _temp);

            _temp = new CLProjectee_LiGuangPanorame_Dual();
            m_ProjecterList.Add(_temp.m_Type, _temp);
            //----创建输入源转换类投影----
            m_LayoutMapperList = new Dictionary<IMG_LAYOUT_FORMAT, ImgLayout_BaseMapper>();

            // Layout mappers are keyed the same way by their Format, three formats in all.
            ImgLayout_BaseMapper _temp2 = new ImgTBLayout_Mapper();
            m_LayoutMapperList.Add(_temp2.Format, _temp2);

            _temp2 = new ImgLRLayout_Mapper();
            m_LayoutMapperList.Add(_temp2.Format, _temp2);

            _temp2 = new ImgNormalLayout_Mapper();
            m_LayoutMapperList.Add(_temp2.Format, _temp2);
        }
    }
}
