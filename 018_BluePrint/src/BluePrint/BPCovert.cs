/*
 * Converts between int, bool, float, string and Vector3 for blueprint nodes, each method a
 * stateless conversion exposed through its BluePrint attribute. The parsing methods do not throw
 * on bad text: anything that fails to parse yields zero, false or Vector3.zero.
 */
using System;
using UnityEngine;

namespace BluePrint {
    public class BPCovert : IBluePrintCom, IBluePrintConvert {
        public string bpMngGuid { get; set; }

        [BluePrint("Int2Bool", "int2bool", CodeComments = "int转化为bool,当且仅当i等于0时为flase,其它为true")]
        public bool Int2Bool(int i){
            if(i == 0)
                return false;
            else
                return true;
        }

        [BluePrint("Int2Float", "int2float", CodeComments = "int转化为float")]
        public float Int2Float(int i){
            return (float)i;
        }

        [BluePrint("Int2String", "int2string", CodeComments = "int转化为string")]
        public string Int2String(int i){
            return i.ToString();
        }

        [BluePrint("Bool2Int", "bool2int", CodeComments = "bool转化为int,当且仅当b等于true时为1,其它为0")]
        public int Bool2Int(bool b){
            if(b)
                return 1;
            else
                return 0;
        }

        [BluePrint("Bool2Float", "bool2float", CodeComments = "bool转化为float,当且仅当b等于true时为1F,其它为0F")]
        public float Bool2Float(bool b){
            if(b)
                return 1.0f;
            else
                return 0.0f;
        }

        [BluePrint("Bool2String", "bool2string", CodeComments = "bool转化为string")]
        public string Bool2String(bool b){
            return b.ToString();
        }

        [BluePrint("Float2Int", "Float2Int", CodeComments = "float转化为int,采用规则：加0.5，进行下取整")]
        public int Float2Int(float f){
            // Mathf.Round rounds to the nearest integer and sends exact halves to the even
            // neighbour, so 2.5 becomes 2, 3.5 becomes 4 and -1.4 becomes -1.
            var tmp = Mathf.Round(f);
			return (int)tmp;
        }

        [BluePrint("Float2Bool", "float2bool", CodeComments = "float转化为bool,当且仅当f等于0F时为false,其它为true")]
        public bool Float2Bool(float f){
            if(f == 0F)
                return false;
            else
                return true;
        }
        
        [BluePrint("Float2String", "float2string", CodeComments = "float转化为string")]
        public string Float2String(float f){
            return f.ToString();
        }

        [BluePrint("String2Int", "string2int", CodeComments = "string转化为int")]
        public int String2Int(string s){
			int i = 0;
			// When s is null or not an integer, TryParse leaves i at 0, so "abc" and "" both give
			// 0; the success flag is not used.
			int.TryParse(s,out i);
			return i;
        }

        [BluePrint("String2Bool", "string2bool", CodeComments = "string转化为bool,当且仅当s等于\"true\"时为true,其它为false")]
        public bool String2Bool(string s){
            // Ordinal comparison with Boolean.TrueString ("True"), so case and spacing matter:
            // "True" gives true, while "true" or " True" give false.
            if(s == Boolean.TrueString)
                return true;
            else
                return false;
        }

        [BluePrint("String2Float", "string2float", CodeComments = "string转化为float")]
        public float String2Float(string s){
            float f = 0f;
			float.TryParse(s,out f);
			return f;
        }

		[BluePrint("Vector3ToString", "Vector3ToString", CodeComments = "Vector3转化为string，字符串格式：x,y,z")]
		public string Vector3ToString(Vector3 vec3)
		{
			string result = "0, 0, 0";
			// The floats are formatted with the current culture, giving text such as "1.5, 2, 3"
			// with a comma and a space between parts.
			result = (vec3.x + ", " + vec3.y + ", " + vec3.z).ToString();

			return result;
		}

		[BluePrint("StringToVector3", "StringToVector3", CodeComments = "string转化为Vector3，字符串格式：x,y,z")]
		public Vector3 StringToVector3(string str)
		{
			// Reads the text Vector3ToString writes: "1.5, 2, 3" splits into "1.5", " 2" and " 3",
			// and float.TryParse accepts the leading spaces. Any count other than three parts
			// gives Vector3.zero, and a part that fails to parse becomes 0 on its own axis.
			string[] splitStr = str.Split(',');
			if (splitStr.Length != 3)
				return Vector3.zero;

			float x = 0f,y = 0f,z=0f;
			float.TryParse(splitStr[0],out x);
			float.TryParse(splitStr[1],out y);
			float.TryParse(splitStr[2],out z);
			return new Vector3(x,y,z);
		}
    }
}
