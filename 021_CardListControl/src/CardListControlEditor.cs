/*
 * Inspector editor for CardListControl: on start it keeps the target cast to CardListControl,
 * which is null for other types, and it draws only through the base editor.
 */
using Autofac;
using Inspector.UI;

namespace CardListControl
{
    [CustomEditor(typeof(CardListControl))]
    [Register(typeof(IEditor), nameof(CardListControlEditor))]
    public class CardListControlEditor : Editor
    {
        private CardListControl _cardList;

        public override void OnStart()
        {
            base.OnStart();
            _cardList = inspectorObject.TargetObject as CardListControl;
        }

        public override void OnInspectorGUI()
        {
            base.OnInspectorGUI();
        }
    }
}
