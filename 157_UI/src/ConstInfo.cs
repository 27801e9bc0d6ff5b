/*
 * Shared static state for the word screens. It holds three flow counters, the list of dictionary
 * names and 37 numbered word lists. GetMsg fills the first 36 lists in order through its AllList,
 * keys them by name in AllDics, and copies those names into DicName. Dictionary then reads DicName
 * to lay out its pages, and dicNum mirrors the name count. Because every member is static, values
 * outlive scene loads until something resets them: ConstInit resets the counters and GetMsg.Start
 * clears the lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class is a MonoBehaviour, but every shown member is static, so all instances and scenes
/// share one copy of each value.
/// </summary>
public class ConstInfo : MonoBehaviour
{
    //是否为加入状态
    public static bool isJoin = true;

    /// <summary>
    /// ConstInit sets this back to 1 when its scene starts.
    /// </summary>
    public static int num = 1;//控制下一个按钮是否可点击
    /// <summary>
    /// ConstInit resets this to 0, so the word index starts at the first entry.
    /// </summary>
    public static int index = 0;//当前单词的索引值
    /// <summary>
    /// ConstInit resets this to 0 together with index.
    /// </summary>
    public static int nextCounts = 0;//点击下一个按钮的次数

    //词库数量(默认值等于0)
    public static int dicNum = 0;


    //存储所有词条的列表,用来存储所有字典内单词
    
    public static List<string> linesInFile = new List<string>();


    //存储字典的名字
    public static List<string> DicName = new List<string>();

    //存储第1个词库
    public static List<string> OneDic = new List<string>();
    //存储第2个词库
    public static List<string> TwoDic = new List<string>();
    //存储第3个词库
    public static List<string> ThreeDic = new List<string>();
    //存储第4个词库
    public static List<string> FourDic = new List<string>();
    //存储第5个词库
    public static List<string> FiveDic = new List<string>();
    //存储第6个词库
    public static List<string> SixDic = new List<string>();
    //存储第7个词库
    public static List<string> SevenDic = new List<string>();
    //存储第8个词库
    public static List<string> EightDic = new List<string>();
    //存储第9个词库
    public static List<string> NineDic = new List<string>();
    //存储第10个词库
    public static List<string> TenDic = new List<string>();

    //存储第11个词库
    public static List<string> ElevenDic = new List<string>();
    //存储第12个词库
    public static List<string> TwelveDic = new List<string>();
    //存储第13个词库
    public static List<string> ThirteenDic = new List<string>();
    //存储第14个词库
    public static List<string> FourteenDic = new List<string>();
    //存储第15个词库
    public static List<string> FifteenDic = new List<string>();
    //存储第16个词库
    public static List<string> SixteenDic = new List<string>();
    //存储第17个词库
    public static List<string> SeventeenDic = new List<string>();
    //存储第18个词库
    public static List<string> EighteenDic = new List<string>();
    //存储第19个词库
    public static List<string> NineteenDic = new List<string>();
    //存储第20个词库
    public static List<string> TwentyDic = new List<string>();

    //存储第21个词库
    public static List<string> TweOneDic = new List<string>();
    //存储第22个词库
    public static List<string> TweTwoDic = new List<string>();
    //存储第23个词库
    public static List<string> TweThreeDic = new List<string>();
    //存储第24个词库
    public static List<string> TweFourDic = new List<string>();
    //存储第25个词库
    public static List<string> TweFiveDic = new List<string>();
    //存储第26个词库
    public static List<string> TweSixDic = new List<string>();
    //存储第27个词库
    public static List<string> TweSevenDic = new List<string>();
    //存储第28个词库
    public static List<string> TweEightDic = new List<string>();
    //存储第29个词库
    public static List<string> TweNineDic = new List<string>();
    //存储第30个词库
    public static List<string> ThirtyDic = new List<string>();

    //存储第31个词库
    public static List<string> ThiOneDic = new List<string>();
    //存储第32个词库
    public static List<string> ThiTwoDic = new List<string>();
    //存储第33个词库
    public static List<string> ThiThreeDic = new List<string>();
    //存储第34个词库
    public static List<string> ThiFourDic = new List<string>();
    //存储第35个词库
    public static List<string> ThiFiveDic = new List<string>();
    //存储第36个词库
    public static List<string> ThiSixDic = new List<string>();
    //存储第37个词库
    public static List<string> ThiSevenDic = new List<string>();
}
