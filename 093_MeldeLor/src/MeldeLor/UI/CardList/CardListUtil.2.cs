using MeldeLor.UI.Card;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.CardList
{
    public static class CardListUtil
    {
        public static GameObject Create()
        {
            // Root starts at 200 by 200, but the fitter below resizes it to the grid's preferred
            // size.
            var creator = UICreator.CreateUIElementRoot("CardList", Vector2.one * 200);

            var grid = creator.AddComponent<GridLayoutGroup>();
            // Fixed column count of 3 is the starting value; CardList.Col later overwrites
            // constraintCount.
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 3;

            var contentSizeFitter = creator.AddComponent<ContentSizeFitter>();
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            // The toggle group lets cards act as one selection group.
            creator.AddComponent<ToggleGroup>();
            return creator;
        }
    }
}
