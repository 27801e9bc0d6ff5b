using MeldeLor.UI.Card;
using UnityEngine;
using System;
using Object = UnityEngine.Object;

namespace MeldeLor.UI.CardList
{
    public class CardListCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var creator = CardListUtil.Create();
            creator.AddComponent<CardList>();
            return creator;
        }
    }
}
