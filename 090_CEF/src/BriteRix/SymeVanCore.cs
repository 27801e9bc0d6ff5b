/*
 * Declares cursor codes and two native callback shapes. One enum numbers cursor kinds from 0 to 43
 * with no gaps, and the other holds standard Win32 cursor resource IDs. One delegate is a release
 * call with no arguments, and the other looks up a cursor handle and writes back its width and
 * height through out parameters.
 */
using System;
using UnityEngine;
namespace BriteRix
{
    /// <summary>
    /// Members run 0 through 43 with no gaps, so any integer in that range converts to a named
    /// member by a plain cast. A value outside that range still casts but matches no name.
    /// </summary>
    internal enum CeHCursor
    {
        CT_POINTER = 0,
        CT_CROSS = 1,
        CT_HAND = 2,
        CT_IBEAM = 3,
        CT_WAIT = 4,
        CT_HELP = 5,
        CT_EASTRESIZE = 6,
        CT_NORTHRESIZE = 7,
        CT_NORTHEASTRESIZE = 8,
        CT_NORTHWESTRESIZE = 9,
        CT_SOUTHRESIZE = 10,
        CT_SOUTHEASTRESIZE = 11,
        CT_SOUTHWESTRESIZE = 12,
        CT_WESTRESIZE = 13,
        CT_NORTHSOUTHRESIZE = 14,
        CT_EASTWESTRESIZE = 15,
        CT_NORTHEASTSOUTHWESTRESIZE = 16,
        CT_NORTHWESTSOUTHEASTRESIZE = 17,
        CT_COLUMNRESIZE = 18,
        CT_ROWRESIZE = 19,
        CT_MIDDLEPANNING = 20,
        CT_EASTPANNING = 21,
        CT_NORTHPANNING = 22,
        CT_NORTHEASTPANNING = 23,
        CT_NORTHWESTPANNING = 24,
        CT_SOUTHPANNING = 25,
        CT_SOUTHEASTPANNING = 26,
        CT_SOUTHWESTPANNING = 27,
        CT_WESTPANNING = 28,
        CT_MOVE = 29,
        CT_VERTICALTEXT = 30,
        CT_CELL = 31,
        CT_CONTEXTMENU = 32,
        CT_ALIAS = 33,
        CT_PROGRESS = 34,
        CT_NODROP = 35,
        CT_COPY = 36,
        CT_NONE = 37,
        CT_NOTALLOWED = 38,
        CT_ZOOMIN = 39,
        CT_ZOOMOUT = 40,
        CT_GRAB = 41,
        CT_GRABBING = 42,
        CT_CUSTOM = 43
    }
    /// <summary>
    /// These values have gaps: nothing lies between 32516 and 32640, and 32647 is skipped. A cast
    /// from an arbitrary integer therefore need not land on a member.
    /// </summary>
    internal enum HCursor
    {
        IDC_ARROW = 32512,//标准箭头
        IDC_IBEAM = 32513,//标准文本
        IDC_WAIT = 32514,//标准沙漏
        IDC_CROSS = 32515,//十字形光标
        IDC_UPARROW = 32516,//垂直箭头
        IDC_SIZE = 32640,//尺寸调整箭头为指向四个方向的箭头
        IDC_ICON = 32641,//空白光标
        IDC_SIZENWSE = 32642,//指向西北和东南的双箭头
        IDC_SIZENESW = 32643,//指向东北和西南的双箭头
        IDC_SIZEWE = 32644,//指向左右的双箭头
        IDC_SIZENS = 32645,//指向上下的双箭头
        IDC_SIZEALL = 32646,//指向四个方向的箭头
        IDC_NO = 32648,//斜线圆框，即表示“不可操作”
        IDC_HAND = 32649,//手形光标
        IDC_APPSTARTING = 32650,//标准的箭头和小沙漏
        IDC_HELP = 32651,//标准的箭头和问号
    };
    internal delegate void Release_Delegate();
    internal delegate IntPtr GetHardCursor_Delegate(int cursorID, out Int32 width, out Int32 height);
}
