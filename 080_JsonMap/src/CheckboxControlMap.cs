/*
 * Fills a checkbox control through the toggle map it derives from, then calls OnDeserialized for
 * controls not flagged Is3dpControl once all inherited fields are set.
 */
using Newtonsoft.Json.Linq;
using SimpleJSON;
using Autofac;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(CheckboxControl.CheckboxControl))]
    public class CheckboxControlMap : CustomToggleControlMap
    {
        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            Common._3dpControl.Control _control = obj as Common._3dpControl.Control;
            if (_control != null && !_control.Is3dpControl)
                _control.OnDeserialized();

            return obj;
        }
    }
}
