/*
 * Declares callback-based requests for personal classifications and collected books. Each method
 * returns its result through an Action rather than a return value. BookRequestApi implements it.
 */
using System;
using System.Collections.Generic;
using SqlPlugin.Scripts.Table;

namespace PersonResourcesPlugin.Scripts.Interface
{
    public interface IBookRequest
    {
        void CreatePersonClassify(string classifyName, Action<string> OnRequestFinish);

        void ModifyPersonClassify(string newName, Action<string> OnRequestFinish);

        void GetPersonClassify(Action<List<BookShopClassify>> OnRequestFinish);

        void MoveBookToClassify(string bookID, string classifyID, Action<bool> OnRequestFinish);

        void CancelCollectBook(List<string> bookIDList, Action<bool> OnRequestFinish);

        /// <summary>
        /// Results here come back as raw Book records, not as converted display items.
        /// </summary>
        void GetCollectedBook(string classifyID, string searchWord, Action<List<Book>> OnRequestFinish);
    }
}
