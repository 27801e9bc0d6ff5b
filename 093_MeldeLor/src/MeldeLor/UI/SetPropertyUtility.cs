/*
 * Assignment helpers that store a new value and return true only when it differs from the current
 * one. This lets callers such as FrameBorder mark vertices dirty only on real changes. SetColor
 * compares channels exactly, and SetClass treats two nulls as equal and otherwise uses Equals.
 */
using UnityEngine;
using System.Collections.Generic;

namespace  MeldeLor.UI{
    internal static class  SetPropertyUtility{

        public static bool SetColor(ref Color currentValue,Color newValue){
            if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
                return false;
            currentValue = newValue;
            return true;
        }

        public static bool SetStruct<T>(ref T currentValue,T newValue) where T : struct{

            if(EqualityComparer<T>.Default.Equals(currentValue,newValue))
                return false;
            currentValue = newValue;
            return true;
        }
        public static bool SetClass<T>(ref T currentValue,T newValue) where T : class{
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
                return false;
            currentValue = newValue;
            return true;
        }

    
    
    
    
    }


    








}
