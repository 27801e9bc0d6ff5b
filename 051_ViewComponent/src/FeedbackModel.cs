/*
 * Holds the choices on a feedback panel, five toggles and a free-text input, and syncs them with a
 * bound FeedbackView in the same push-on-set, pull-on-get way as the other models. The toggle list
 * can be turned into a plain list of reasons, a bracketed id list, or the JSON array that
 * FeedBackManager sends on submit. Index 4 is the free-text option, and its reason is the input
 * value.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace ViewComponent
{
    public class FeedbackModel : ModelBase
    {
        private List<bool> _toggleValues;
        /// <summary>
        /// Stays null until it is set or read from a bound view.
        /// </summary>
        private string _inputFiledValue;

        public List<bool> ToggleValues
        {
            set
            {
                _toggleValues = value;
                FeedbackView view = GetView<FeedbackView>();
                if (view != null)
                {
                    view.ToggleValues = _toggleValues;
                }
            }
            get
            {
                FeedbackView view = GetView<FeedbackView>();
                if (view != null)
                {
                    _toggleValues = view.ToggleValues;
                }
                return _toggleValues;
            }
        }

        public string InputFiledValue
        {
            set
            {
                _inputFiledValue = value;
                FeedbackView view = GetView<FeedbackView>();
                if (view != null)
                {
                    view.InputValue = _inputFiledValue;
                }
            }
            get
            {
                FeedbackView view = GetView<FeedbackView>();
                if (view != null)
                {
                    _inputFiledValue = view.InputValue;
                }
                return _inputFiledValue;
            }
        }

        /// <summary>
        /// Five entries, all false, one for each option index 0 to 4 that the methods below use.
        /// </summary>
        public FeedbackModel()
        {
            List<bool> tmp = new List<bool>();
            tmp.Add(false);
            tmp.Add(false);
            tmp.Add(false);
            tmp.Add(false);
            tmp.Add(false);
            _toggleValues = tmp;
        }

        /// <summary>
        /// Pushes the cached toggles and text into the newly bound view, so a panel that is bound
        /// again shows the earlier choices.
        /// </summary>
        public override void SetUp(string viewID)
        {
            base.SetUp(viewID);

            ToggleValues = _toggleValues;
            InputFiledValue = _inputFiledValue;
        }

        public override void UnSetUp()
        {
            _toggleValues = ToggleValues;
            _inputFiledValue = InputFiledValue;
            base.UnSetUp();
        }

        /// <summary>
        /// Reasons come in toggle order; toggle 4 contributes the current input text, which may be
        /// null or empty, and indices past 4 add nothing.
        /// </summary>
        public List<string> GetFeedbacks()
        {
            var feedbacks = ToggleValues;
            var list = new List<string>();
            for (int i = 0; i < feedbacks.Count; ++i)
            {
                if (feedbacks[i])
                {
                    switch (i)
                    {
                        case 0:
                            list.Add("识别错误");
                            break;
                        case 1:
                            list.Add("反应过慢");
                            break;
                        case 2:
                            list.Add("回复内容看不懂");
                            break;
                        case 3:
                            list.Add("答非所问");
                            break;
                        case 4:
                            list.Add(InputFiledValue);
                            break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Each selected index i is written as i + 20, separated by commas: toggles 0 and 2 give
        /// "[20,22]", and with nothing selected the result is "[0]".
        /// </summary>
        public string GetIDs()
        {
            var ret = new StringBuilder("[");
            var selectNum = 0;
            List<bool> tlist = ToggleValues;
            for (int i = 0; i < tlist.Count; ++i)
            {
                if (tlist[i])
                {
                    if (selectNum++ > 0)
                    {
                        ret.Append(",");
                    }
                    ret.Append(i + 20);
                }
            }
            if (selectNum == 0)
            {
                ret.Append("0");
            }
            ret.Append("]");
            return ret.ToString();
        }

        /// <summary>
        /// Toggles 1 and 4 selected with the input "slow" give
        /// [{"label_id":21,"describe":"反应过慢"},{"label_id":24,"describe":"slow"}]; nothing selected
        /// gives [].
        /// </summary>
        public string GetFeedList()
        {
            // The template is filled with Replace because string.Format would read the JSON's own
            // braces as format items.
            const string format = "{\"label_id\":{label},\"describe\":{describe}}";
            var ret = new StringBuilder("[");
            var tlist = ToggleValues;
            // selectNum is scoped to the loop and only decides whether a comma goes before the
            // next object.
            for (int i = 0, selectNum = 0; i < tlist.Count; ++i)
            {
                if (!tlist[i]) continue;
                if (selectNum++ > 0)
                {
                    ret.Append(",");
                }
                var result = format;
                // The fixed label ids match GetIDs' i + 20.
                switch (i)
                {
                    case 0:
                        result = result.Replace("{label}", "20");
                        result = result.Replace("{describe}", "\"识别错误\"");
                        break;
                    case 1:
                        result = result.Replace("{label}", "21");
                        result = result.Replace("{describe}", "\"反应过慢\"");
                        break;
                    case 2:
                        result = result.Replace("{label}", "22");
                        result = result.Replace("{describe}", "\"回复内容看不懂\"");
                        break;
                    case 3:
                        result = result.Replace("{label}", "23");
                        result = result.Replace("{describe}", "\"答非所问\"");
                        break;
                    case 4:
                        result = result.Replace("{label}", "24");
                        // The free text is escaped before it is inserted as a JSON string.
                        result = result.Replace("{describe}", JsonConvert.ToString(InputFiledValue ?? string.Empty));
                        break;
                }
                ret.Append(result);
            }
            ret.Append("]");
            return ret.ToString();
        }
    }
}
