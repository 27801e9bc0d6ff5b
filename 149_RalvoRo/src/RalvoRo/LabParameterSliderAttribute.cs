/*
 * Parameter-setting attribute for slider input that adds an Explain text, empty by default.
 */
namespace RalvoRo {
    //使用进度滑块负责参数的设置
    public class LabParameterSliderAttribute : LabParameterSettingAttribute {
        public string Explain {
            get {
                return _explain;
            }
            set {
                _explain = value;
            }
        }

        private string _explain = "";
    }
}
