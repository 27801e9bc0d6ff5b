/*
 * Converts service and table records into the display types used by this plugin. Collected books
 * go from CollectBookInfo to Book through ConvertCBIToBook, then from Book to BookItemInfo through
 * ConvertBook and ConvertCustomInfo. Classifications go from BookShopClassify to ClassifyInfo.
 * Each list method returns null for a null list and keeps one output slot per input, so a null
 * element produces a null entry. The class holds no state, and an instance is obtained through
 * SingleTon.
 */
using System;
using System.Collections.Generic;
using PersonResourcesPlugin.Scripts.Common;
using SqlPlugin.Scripts.Table;
using Newtonsoft.Json;
using UnityEngine;

namespace PersonResourcesPlugin.Scripts.Model
{
    public class DataConvert : SingleTon<DataConvert>
    {
        public List<BookItemInfo> ConvertBooks(List<Book> books)
        {
            // An empty list returns an empty list, not null.
            if (books == null || books.Count < 0)
                return null;
            var items = new List<BookItemInfo>();
            for (var i = 0; i < books.Count; i++)
            {
                // A null Book yields a null item, which is still added, so indexes stay aligned
                // with the input.
                var bookItemInfo = ConvertBook(books[i]);
                items.Add(bookItemInfo);
            }
            return items;
        }

        private BookItemInfo ConvertBook(Book book)
        {
            if (book == null)
                return null;
            var bmiInfo = new BookItemInfo();
            bmiInfo.bookId = book.resId;
            bmiInfo.name = book.name;
            bmiInfo.author = book.author;
            bmiInfo.description = book.description;
            bmiInfo.version = book.version;
            // ConvertCustomInfo returns the same object it was given, with the custom fields
            // filled in.
            bmiInfo = ConvertCustomInfo(bmiInfo, book.custom);
            return bmiInfo;
        }


        private BookItemInfo ConvertCustomInfo(BookItemInfo bmi, string custom)
        {
            var cusInfo = new CustomInfo();
            // Invalid JSON, or a null custom string, makes Newtonsoft throw. The exception is
            // logged, and cusInfo keeps its fresh all-null instance, so every custom field becomes
            // null.
            try
            {
                // For example, {"bookSize":"A4"} sets bookSize to "A4" and leaves the other eight
                // custom fields null.
                cusInfo = JsonConvert.DeserializeObject<CustomInfo>(custom);
            }
            catch (Exception)
            {
                Debug.Log("Deserialize CustomInfo Fail");
            }

            // Deserialization can return null, for example for the JSON text null. In that case
            // the custom fields keep whatever they already held.
            if (cusInfo != null)
            {
                bmi.bookSize = cusInfo.bookSize;
                bmi.publish = cusInfo.publish;
                bmi.bookNumber = cusInfo.bookNumber;
                bmi.bookType = cusInfo.bookType;
                bmi.studySpace1 = cusInfo.studySpace1;
                bmi.studySpace2 = cusInfo.studySpace2;
                bmi.studySpace3 = cusInfo.studySpace3;
                bmi.studySpace4 = cusInfo.studySpace4;
                bmi.studySpace5 = cusInfo.studySpace5;
            }
            return bmi;
        }


        public List<ClassifyInfo> ConvertClassifyInfos(List<BookShopClassify> itemLists)
        {
            if (itemLists == null)
                return null;
            var items = new List<ClassifyInfo>();
            for (var i = 0; i < itemLists.Count; i++)
            {
                // Null entries map to null ClassifyInfo items in the same position.
                var itemInfo = ConvertClassifyInfo(itemLists[i]);
                items.Add(itemInfo);
            }
            return items;
        }

        public ClassifyInfo ConvertClassifyInfo(BookShopClassify bookShopClassify)
        {
            if (bookShopClassify == null)
                return null;
            // iconUrl becomes iconPath and classifyId becomes ID. The other fields copy across by
            // meaning.
            var classifyInfo = new ClassifyInfo
            {
                ID = bookShopClassify.classifyId,
                iconPath = bookShopClassify.iconUrl,
                layout = bookShopClassify.layout,
                name = bookShopClassify.name
            };
            return classifyInfo;
        }

        public List<Book> ConvertCBISToBooks(List<CollectBookInfo> cbis)
        {
            if (cbis == null || cbis.Count < 0)
                return null;
            var books = new List<Book>();
            for (var i = 0; i < cbis.Count; i++)
                books.Add(ConvertCBIToBook(cbis[i]));
            return books;
        }

        public Book ConvertCBIToBook(CollectBookInfo cbi)
        {
            if (cbi == null)
                return null;
            // Only five fields are copied, and version is not among them, so a book built here
            // carries Book's default version into BookItemInfo.
            var book = new Book();
            book.author = cbi.author;
            book.description = cbi.description;
            // The collected book's id becomes resId, which later becomes BookItemInfo.bookId.
            book.resId = cbi.collectBookId;
            book.name = cbi.name;
            book.custom = cbi.custom;
            return book;
        }
    }
}
