/*
 * Parameter-setting attribute for check-box input. SourceArray lists the selectable values and
 * defaults to an empty array rather than null.
 */
namespace RalvoRo {
    //使用复选框负责参数的设置
    public class LabParameterCheckboxAttribute : LabParameterSettingAttribute {
        /// <summary>
        /// 存储的参数值列表
        /// </summary>
        /// <value>The source array.</value>
        public string[] SourceArray {
            get {
                return _sourceArray;
            }
            set {
                _sourceArray = value;
            }
        }

        private string[] _sourceArray = new string[0];
    }
}
