/*
 * Comparison nodes for int, float and string inputs, each returning a bool the blueprint can
 * branch on; the methods keep no state and do not depend on each other.
 */
using System;
using BluePrint;
using UnityEngine;

public class BPCompare : IBluePrintCom
{
    public string bpMngGuid { get; set; }

    [BluePrintAttribute("IntCompare", "intcompare",CodeComments = "int类型比较，相等返回true,不等返回false")]
    public bool IntCompare(int A = 0 , int B = 0)
    {
        if (A == B)
            return true;
        else return false;
    }

    [BluePrintAttribute("FloatCompare", "floatcompare",CodeComments = "float类型比较，相等返回true,不等返回false")]
    public bool FloatCompare(float A = 0, float B = 0)
    {
        // Floats are compared exactly with no tolerance, so values that differ only by rounding
        // count as unequal, and NaN equals nothing, not even itself.
        if (A == B)
            return true;
        else return false;
    }

    [BluePrintAttribute("IntGreaterThan", "intgreaterthan", CodeComments = "int类型比较，A>B返回true,A<=B返回false")]
    public bool IntGreaterThan(int A = 0, int B = 0)
    {
        // Strictly greater: IntGreaterThan(3, 3) returns false, and IntLessThan(3, 3) is false
        // too, so equal inputs fail both tests.
        if (A > B)
        {
            return true;
        }
        return false;
    }


    [BluePrintAttribute("IntLessThan", "intlessthan",CodeComments = "int类型比较，A<B返回true,A>=B返回false")]
    public bool IntLessThan(int A = 0, int B = 0)
    {
        if (A < B)
        {
            return true;
        }
        return false;
    }

    [BluePrintAttribute("FloatGreaterThan", "floatgreaterthan",CodeComments = "float类型比较，A>B返回true,A<=B返回false")]
    public bool FloatGreaterThan(float A = 0, float B = 0)
    {
        // Any comparison involving NaN is false, so FloatGreaterThan and FloatLessThan both return
        // false when either input is NaN.
        if (A > B)
        {
            return true;
        }
        return false;
    }

    [BluePrintAttribute("FloatLessThan", "floatlessthan",CodeComments = "float类型比较，A<B返回true,A>=B返回false")]
    public bool FloatLessThan(float A = 0, float B = 0)
    {
        if (A < B)
        {
            return true;
        }
        return false;
    }

    [BluePrintAttribute("StringCompare", "StringCampare",CodeComments = "string类型比较，相等返回true,不等返回false")]
    public bool StringCompare(string A = "", string B = "")
    {
        // string.Equals here is ordinal and case-sensitive, so "a" and "A" differ; A must not be
        // null or the call throws, while a null B simply yields false.
        if(A.Equals(B))
        {
            return true;
        }
        return false;
    }
}
