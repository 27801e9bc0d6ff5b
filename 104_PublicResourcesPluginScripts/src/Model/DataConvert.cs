/*
 * Maps service types into view models: Book to BookItemInfo, including fields parsed from the
 * book's custom JSON, and BookShopClassify to ClassifyInfo. List conversions return null for a
 * null list and otherwise one output entry per input entry, in order, with a null wherever the
 * input entry is null.
 */
using Newtonsoft.Json;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using SqlPlugin.Scripts.Service;
using SqlPlugin.Scripts.Table;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace PublicResourcesPlugin.Scripts.Model
{
    public class DataConvert : SingleTon<DataConvert>
    {
        public List<BookItemInfo> ConvertBooks(List<Book> books)
        {
            if (books == null || books.Count < 0) return null;

            List<BookItemInfo> bookItemInfoList = new List<BookItemInfo>();
            for(int i = 0; i < books.Count; i++)
            {
                BookItemInfo bookItemInfo = ConvertBook(books[i]);
                bookItemInfoList.Add(bookItemInfo);
            }

            return bookItemInfoList;
        }

        private BookItemInfo ConvertBook(Book book)
        {
            if (book == null) return null;

            BookItemInfo bookInfo = new BookItemInfo();
            // resId becomes bookId, which CollectBook later sends as collectBookId.
            bookInfo.bookId = book.resId;
            bookInfo.name = book.name;
            bookInfo.author = book.author;
            bookInfo.description = book.description;
            bookInfo.version = book.version;
            // Fills the remaining fields on the same object and returns it.
            bookInfo = ConvertCustonInfo(bookInfo, book.custom);

            return bookInfo;
        }

        private BookItemInfo ConvertCustonInfo(BookItemInfo bmi, string custom)
        {
            CustomInfo customInfo = new CustomInfo();
            // If custom is null or not valid JSON, the exception is caught and customInfo stays
            // the empty instance, so every custom field below is copied as null. If custom is the
            // JSON literal null, deserialization returns null and the copy is skipped, leaving
            // those fields at their default null.
            try
            {
                customInfo = JsonConvert.DeserializeObject<CustomInfo>(custom);
            }
            catch (Exception e)
            {
                Debug.Log("Deserialize CustomInfo Fail");
            }
            
            if (customInfo != null)
            {
                // Example: custom {"isbn":"X","publisher":"P"} gives bookNumber X and publish P,
                // with bookSize, bookType and all five studySpace fields null.
                bmi.bookSize = customInfo.bookSize;
                bmi.publish = customInfo.publisher;
                bmi.bookNumber = customInfo.isbn;
                bmi.bookType = customInfo.booktype;
                bmi.studySpace1 = customInfo.studyspace1;
                bmi.studySpace2 = customInfo.studyspace2;
                bmi.studySpace3 = customInfo.studyspace3;
                bmi.studySpace4 = customInfo.studyspace4;
                bmi.studySpace5 = customInfo.studyspace5;
            }

            return bmi;
        }

        public List<ClassifyInfo> ConvertClassifyInfos(List<BookShopClassify> itemLists)
        {
            if (itemLists == null || itemLists.Count < 0) return null;

            List<ClassifyInfo> classifyInfos = new List<ClassifyInfo>();
            for(int i =0; i < itemLists.Count; i++)
            {
                ClassifyInfo classifyInfo = ConvertClassifyInfo(itemLists[i]);
                classifyInfos.Add(classifyInfo);
            }

            return classifyInfos;
        }

        public ClassifyInfo ConvertClassifyInfo(BookShopClassify bookShopClassify)
        {
            if (bookShopClassify == null) return null;
            // The layout integer is copied as the service returns it, and iconUrl becomes
            // iconPath.
            return new ClassifyInfo()
            {
                ID = bookShopClassify.classifyId,
                iconPath = bookShopClassify.iconUrl,
                layout = bookShopClassify.layout,
                name = bookShopClassify.name
            };
        }
    }
}
