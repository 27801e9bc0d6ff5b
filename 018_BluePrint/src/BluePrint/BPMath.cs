/*
 * Wraps integer and float arithmetic, System.Math functions, Unity Mathf interpolation and
 * power-of-two helpers, a random integer, and Vector3 add and subtract as blueprint nodes. Each
 * node carries a BluePrint attribute that gives its node name and key. Most float nodes widen the
 * input to double for System.Math and narrow the result back to float, so results keep only float
 * precision. The two division nodes and CreateRandom handle bad input by logging and returning 0
 * rather than throwing.
 */
using System;
using BluePrint;
using UnityEngine;
namespace BluePrint {
/// <summary>
/// Stateless node set; each method maps its inputs to one output and keeps no instance fields
/// besides bpMngGuid. One static random generator is shared by the random node.
/// </summary>
public class BPMath : IBluePrintCom, IBluePrintMath {

    /// <summary>
    /// Static, so every BPMath instance draws from this one continuing sequence instead of seeding
    /// its own generator.
    /// </summary>
    private static readonly System.Random sharedRandom = new System.Random();


    public string bpMngGuid { get; set; }

    #region 整数运算
    [BluePrint("IntAddInt", "intaddint", BPContextType.CT_Math, null, null, CodeComments = "A+B")]
    public int IntAddInt(int A = 0, int B = 0) {
        // In the default unchecked context int overflow wraps, so int.MaxValue + 1 gives
        // int.MinValue; the multiply node behaves the same way.
        return A + B;
    } 
    [BluePrint("FloatAddFloat", "floataddfloat", BPContextType.CT_Math, null, null, CodeComments = "A+B")]
    public float FloatAddFloat(float A = 0, float B = 0) {
        return A + B;
    } 
    [BluePrint("IntSubtractInt", "intsubtractint", BPContextType.CT_Math, null, null, CodeComments = "A-B")]
    public int IntSubtractInt(int A = 0, int B = 0) {
        return A - B;
    } 
    [BluePrint("FloatSubtractFloat", "floatSubtractfloat", BPContextType.CT_Math, null, null, CodeComments = "A-B")]
    public float FloatSubtractFloat(float A = 0, float B = 0) {
        return A - B;
    }
    [BluePrint("IntMultiplyInt", "intmultiplyint", BPContextType.CT_Math, null, null, CodeComments = "A*B")]
    public int IntMultiplyInt(int A = 0, int B = 0){
        return A * B;
    }
    [BluePrint("FloatMultiplyFloat", "floatmultiplyfloat", BPContextType.CT_Math, null, null, CodeComments = "A*B")]
    public float FloatMultiplyFloat(float A = 0, float B = 0){
        return A * B;
    }
    /// <summary>
    /// B defaults to 1, so a call that leaves the divisor unset divides by one instead of reaching
    /// the zero check.
    /// </summary>
    [BluePrint("IntDivideInt", "intdivideint", BPContextType.CT_Math, null, null, CodeComments = "A/B")]
    public float IntDivideInt(int A = 0, int B = 1){
        // A zero int divisor would throw DivideByZeroException; this branch logs an error and
        // yields 0 so the graph keeps running.
        if(B == 0){
            Debug.LogError("除数不能为零");
            return 0;
        }else{
            // A/B is integer division done before the conversion to the float return type, so 7/2
            // gives 3, returned as 3.0f, and -7/2 truncates toward zero to -3.
            return A/B;
        }

    }
    [BluePrint("FloatDivideFloat", "floatdividefloat", BPContextType.CT_Math, null, null, CodeComments = "A/B")]
    public float FloatDivideFloat(float A = 0, float B = 1){
        // Float division by zero would give infinity or NaN; 0 and -0 compare equal here, so both
        // are caught and 0 is returned.
        if(B == 0){
            Debug.LogError("除数不能为零");
            return 0;
        }else{
            return A/B;
        }
    }
    #endregion
    #region 数学运算
     [BluePrint("BPSin", "bpsin", BPContextType.CT_Math, null, null, CodeComments = "正弦运算")]
     public float BPSin(float f){
         // Input is in radians: BPSin(1.5708f) is about 1, and BPSin(90) is not 1.
         double a = Math.Sin(f);
        return (float)a;
     }
     /// <summary>
     /// 余弦运算
     ///   BPCos(f)=Math.cos(f)
     /// </summary>
     /// <param name="f">输入参数</param>
     [BluePrint("BPCos", "bpcos", BPContextType.CT_Math, null, null, CodeComments = "余弦运算")]
     public float BPCos(float f){
        double a = Math.Cos(f);
        return (float)a;
     }
      [BluePrint("BPTan", "bptan", BPContextType.CT_Math, null, null, CodeComments = "正切运算")]
      public float BPTan(float f){
        // Near odd multiples of π/2 the tangent grows very large in magnitude, and its sign flips
        // across each one.
        double a = Math.Tan(f);
        return (float)a;
     }
     [BluePrint("BPAsin", "bpasin", BPContextType.CT_Math, null, null, CodeComments = "反正弦运算")]
     public float BPAsin(float f){
        double a = f;
        // Inputs outside [-1, 1] make Math.Asin return NaN; valid results are radians in [-π/2,
        // π/2].
        a = Math.Asin(a);
        return (float)a; 
     }
     [BluePrint("BPAcos", "bpacos", BPContextType.CT_Math, null, null, CodeComments = "反余弦运算")]
     public float BPAcos(float f){
         // Inputs outside [-1, 1] give NaN; valid results are radians in [0, π].
         double a = Math.Acos(f);
         return (float)a;
     }
     [BluePrint("BPAtan", "bpatan", BPContextType.CT_Math, null, null, CodeComments = "反正切运算")]
     public float BPAtan(float f){
        // Results lie in (-π/2, π/2) radians.
        double a = Math.Atan(f);
         return (float)a;
     }
     [BluePrint("BPAtan2", "bpatan2", BPContextType.CT_Math, null, null, CodeComments = "反正切运算")]
     public float BPAtan2(float y,float x){
        // Takes y first and uses the signs of both arguments to pick the quadrant, so BPAtan2(1,
        // -1) is about 2.356 (3π/4), while BPAtan(-1) is -π/4.
        double a = Math.Atan2(y, x);
        return (float)a;
     }
     [BluePrint("BPSqurt", "bpsqurt", BPContextType.CT_Math, null, null, CodeComments = "求平方根")]
     public float BPSqurt(float f){
         // Negative input yields NaN; BPSqurt(9) is 3.
         double a = Math.Sqrt(f);
         return (float)a;
     }
     [BluePrint("BPAbs", "bpabs", BPContextType.CT_Math, null, null, CodeComments = "求绝对值")]
     public float BPAbs(float f){
         double a = (float)Math.Abs(f);
         return (float)a;
     }
     /// <summary>
     /// The int and float minimum nodes share the C# name BPMin as overloads, and only the
     /// attribute names BPMinInt and BPMinFloat tell them apart as nodes; the max nodes use
     /// distinct method names.
     /// </summary>
     [BluePrint("BPMinInt", "bpminint", BPContextType.CT_Math, null, null, CodeComments = "int比较，求a,b之间的最小值")]
     public int BPMin(int a,int b){
         return Math.Min(a,b);
     }
     [BluePrint("BPMinFloat", "bpminfloat", BPContextType.CT_Math, null, null, CodeComments = "float比较，求a,b之间的最小值")]
     public float BPMin(float a,float b){
          // If either argument is NaN, Math.Min returns NaN.
          return Math.Min(a,b);
     }
     [BluePrint("BPMaxInt", "bpmaxint", BPContextType.CT_Math, null, null, CodeComments = "int比较，求a,b之间的最大值")]
     public int BPMaxInt(int a, int b){
         return Math.Max(a,b);
     }
     [BluePrint("BPMaxFloat", "bpmaxfloat", BPContextType.CT_Math, null, null, CodeComments = "float比较，求a,b之间的最大值")]
     public float BPMaxFloat(float a, float b){
        return  Math.Max(a,b);
     }
     [BluePrint("BPPow", "bppow", BPContextType.CT_Math, null, null, CodeComments = "计算f的p次方")]
     public float BPPow(float f,float p){
         // Math.Pow(2, 10) gives 1024; a negative base with a fractional exponent, such as (-8,
         // 1/3f), gives NaN.
         double a = Math.Pow(f,p);
         return (float)a;
     }
     [BluePrint("BPExp", "bpexp", BPContextType.CT_Math, null, null, CodeComments = "返回自然对数e的次方")]
     public float BPExp(float f){
         // Results above float range, for f past about 88.7, become infinity when narrowed to
         // float.
         double a = Math.Exp(f);
         return (float)a;
     }
     [BluePrint("BPLog", "bplog", BPContextType.CT_Math, null, null, CodeComments = "以e为底的对数运算")]
     public float BPLog(float f){
         // Math.Log(0) is negative infinity and negative input gives NaN; BPLog(e) is 1.
         double a = Math.Log(f);
         return (float)a;
     }
     [BluePrint("BPLog10", "bplog10", BPContextType.CT_Math, null, null, CodeComments = "以10为底的对数运算")]
     public float BPLog10(float f){
         // BPLog10(1000) is 3; zero and negative input behave as for BPLog.
         double a = Math.Log10(f);
         return (float)a;
     }
     [BluePrint("BPCeil", "bpceil", BPContextType.CT_Math, null, null, CodeComments = "向上取整（返回float类型）,只要有小数就增取整")]
     public float BPCeiling(float f){
         // Rounds toward positive infinity: 1.2 gives 2 and -1.5 gives -1.
         double a = Math.Ceiling(f);
         return (float)a;
     }
     [BluePrint("BPFloor", "bpfloor", BPContextType.CT_Math, null, null, CodeComments = "向下取整（返回float类型）")]
     public float BPFloor(float f){
         // Rounds toward negative infinity: 1.8 gives 1 and -1.5 gives -2.
         double a = Math.Floor(f);
         return (float)a;
     }
     [BluePrint("BPRound", "bpround", BPContextType.CT_Math, null, null, CodeComments = "加0.5，进行下取整")]
     public float BPRound(float f){
         // Math.Round sends exact halves to the nearest even number, so 2.5 gives 2, 3.5 gives 4
         // and -2.5 gives -2.
         double a = Math.Round(f);
         return (float)a;
     }
     [BluePrint("BPSign", "bpsign", BPContextType.CT_Math, null, null, CodeComments = "返回参数的符号，正数和0返回1，负数返回-1")]
     public float BPSign(float f){
         // Math.Sign returns -1, 0 or 1, with 0 for a zero input; a NaN input makes it throw
         // ArithmeticException.
         double a = Math.Sign(f);
         return (float)a;
     }
 
     #endregion
     
     #region 插值运算
     [BluePrint("BPLerp", "bplerp", BPContextType.CT_Normal, null, null, CodeComments = "插值（每次返回参数c在参数ab之间的比例值）")]
     public float BPLerp(float a,float b,float t){
         // Mathf.Lerp clamps t to [0, 1]: Lerp(0, 10, 0.25) is 2.5, and t = 2 still gives 10.
         return Mathf.Lerp(a,b,t);
     }
     [BluePrint("BPLerpAngle", "bplerpangle", BPContextType.CT_Normal, null, null, CodeComments = "针对角度的插值运算")]
     public float BPLerpAngle(float a,float b,float t){
         // Works in degrees and goes the short way across 360, so LerpAngle(350, 10, 0.5) gives
         // 360, the same direction as 0, not 180.
         return Mathf.LerpAngle(a,b,t);
     }
     [BluePrint("BPMoveTowards", "bpmovetowards", CodeComments = "从起点按比例增加一直到终点为止，第一次返回current+maxDelta")]
     public float BPMoveTowards(float current,float target,float maxDelta){
         // Steps at most maxDelta toward target without passing it: MoveTowards(0, 10, 3) is 3 and
         // MoveTowards(9, 10, 3) is 10. A negative maxDelta moves away from target.
         return Mathf.MoveTowards(current,target,maxDelta);
     }
     [BluePrint("BPMoveTowardsAngle", "bpmovetowardsangle", CodeComments = "角度匀速增加")]
     public float BPMoveTowardsAngle(float current,float target,float maxDelta){
         // Same stepping in degrees, taking the shorter way around 360 toward target.
         return Mathf.MoveTowardsAngle(current,target,maxDelta);
     }
     [BluePrint("BPSmoothStep", "bpsmoothstep", CodeComments = "平滑插值：和lerp类似，在最小和最大值之间的插值，并在限制处渐入渐出")]
     public float BPSmoothStep(float from, float to, float t){
        // t is clamped to [0, 1] and eased so values change slowly near both ends; SmoothStep(0,
        // 10, 0.5) is 5.
        return Mathf.SmoothStep(from, to, t);
     }
     [BluePrint("BPApproximately", "bpapproximately", CodeComments = "比较两个浮点数的相似度")]
     public bool BPApproximately(float a,float b){
         // Uses a small tolerance scaled to the size of the values, so 0.1f + 0.2f and 0.3f
         // compare as equal where == may not.
         return Mathf.Approximately(a,b);
     }
     [BluePrint("BPRepeat", "bprepeat", CodeComments = "在t和length之间来回循环")]
     public float BPRepeat(float t,float length){
         // Wraps t into [0, length): Repeat(7, 3) is 1 and Repeat(-1, 3) is 2.
         return Mathf.Repeat(t,length);
     }
     [BluePrint("BPPingPong", "bppingpong", CodeComments = "在t和length之间来回循环,需在update中使用")]
     public float BPPingPong(float t,float length){
         // Output climbs from 0 to length and back down: PingPong(4, 3) is 2 and PingPong(7, 3) is
         // 1.
         return Mathf.PingPong(t,length);
     }
     [BluePrint("BPInverseLerp", "bpinverselerp", CodeComments = "反插值（返回参数value在参数a、b之间的比例）")]
     public float BPInverseLerp(float a,float b,float value){
         // Returns (value - a)/(b - a) clamped to [0, 1]: InverseLerp(0, 10, 2.5) is 0.25, and
         // when a equals b the result is 0.
         return Mathf.InverseLerp(a,b,value);
     }
     #endregion

     #region 辅助运算
     [BluePrint("BPIsPowerOfTwo", "bpispoweroftwo", CodeComments = "检测是否为2的N次方数")]
     public bool BPIsPowerOfTwo(int value){
         // 8 gives true and 6 gives false.
         return Mathf.IsPowerOfTwo(value);
     }
     [BluePrint("BPNextPowerOfTwo", "bpnextpoweroftwo", CodeComments = "输出下一个最近的2的N次方数")]
     public int BPNextPowerOfTwo(int value){
         // 5 gives 8, and a value that is already a power of two returns itself, so 8 gives 8.
         return Mathf.NextPowerOfTwo(value);
     }
     [BluePrint("BPClosestPowerOfTwo", "bpclosestpoweroftwo", CodeComments = "返回距离value最近的2的次方数")]
     public int BPClosestPowerOfTwo(int value){
         // 5 gives 4 and 7 gives 8.
         return Mathf.ClosestPowerOfTwo(value);
     }
     [BluePrint("BPDeltaAngle", "bpdeltaangle", CodeComments = "计算两个角度的最短距离")]
     public float BPDeltaAngle(float current,float target){
        // Signed shortest difference in degrees, in (-180, 180]: DeltaAngle(350, 10) is 20 and
        // DeltaAngle(10, 350) is -20.
        return Mathf.DeltaAngle(current, target);
     }
     #endregion
  
     #region 随机数
     [BluePrint("CreateRandom", "createrandom", BPContextType.CT_Math, null, null, CodeComments = "创建一个min和max之间的随机数")]
     public int CreateRandom(int min,int max){
        // min equal to max passes this check, and Next(min, max) then returns min.
        if(min>max){
            Debug.Log("bound error.");
            return 0;
        }else{
            // One shared generator is used for every call.
            System.Random rd = sharedRandom;
            // The upper bound is exclusive: CreateRandom(1, 6) returns 1 to 5, never 6.
            return rd.Next(min,max);
        }
     }
     #endregion
     #region 向量运算
    
    #region 向量相加减
    [BluePrint("Vector3AddVector3", "Vector3AddVector3", CodeComments = "A+B")]
    public Vector3 Vector3AddVector3(Vector3 A,Vector3 B){
        // Adds component by component, the same result as Unity's A + B operator.
        return new Vector3(A.x+B.x,A.y+B.y,A.z+B.z);
    }
    [BluePrint("Vector3SubtractVector3", "Vector3SubtractVector3", CodeComments = "A-B")]
    public Vector3 Vector3SubtractVector3(Vector3 A,Vector3 B){
        // Subtracts component by component, giving the vector that points from B to A.
        return new Vector3(A.x-B.x,A.y-B.y,A.z-B.z);
    }
    #endregion
    #endregion
}
}
