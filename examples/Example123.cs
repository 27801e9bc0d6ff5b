using System;
using System.Collections.Generic;
using System.Linq;
using Context;
using ResClassify;
using SqlPlugin.Scripts;
using SqlPlugin.Scripts.Service;
using SqlPlugin.Scripts.SqlAdapter;
using SqlPlugin.Scripts.Table;

namespace Examples
{
    // 123's e-book shop: online through 107's services (the stand-ins of StreamingAssets/ResClassify/ResClassifyConfig.json:
    // cp -r examples/Data107 DATA; mono out/LocalServer.exe 8107 DATA &), offline from the SQLite file the online runs fill
    // (out/PersistentData/SqlPlugin/ebook.db). MODE is online or offline; user=ID signs in as ID (UserInfo.UserId, and
    // ID is the token that signs the requests: each user has favourites of their own).
    //   mono out/Examples.exe 123 MODE [user=ID] dimensions          the project's tag dimensions
    //   mono out/Examples.exe 123 MODE categories [TAG]              first-level categories of ONLINE_OPUS, or those under TAG
    //   mono out/Examples.exe 123 MODE second                        the second-level categories of ONLINE_OPUS
    //   mono out/Examples.exe 123 MODE books TAG [WORDS] | book ID   the books of a category, one book
    //   mono out/Examples.exe 123 MODE collect ID... | uncollect ID... | favorites [WORDS] | check ID
    //   mono out/Examples.exe 123 online sync                        sends the favourites changed offline
    //   mono out/Examples.exe 123 MODE table create|drop Book        SDataBase<T> on a row type
    public static class Example123
    {
        public static int Run(string[] args)
        {
            var rest = args.Skip(1).ToList();
            if (rest.Count > 0 && rest[0].StartsWith("user="))
            {
                ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", rest[0].Substring(5));
                Authentication.InitAuthorization(rest[0].Substring(5), "key", DateTime.Now, DateTime.Now, false);
                rest.RemoveAt(0);
            }
            ResInfoConfig.Instance.SetOfflineMode(args[0] == "offline");
            bool? ready = null;
            ResClassifyComponent.Instance.Init(ok => ready = ok);
            if (!Example107.Frames(() => ready != null) || ready == false) return 1;
            IEbookMarket shop = EbookServiceMgr.Instance;
            Console.WriteLine(shop.GetType().Name + ", user " + SqlUtils.Instance.GetUserId());
            if (args[0] == "offline")
            {
                bool loaded = false;
                shop.GetTagDimensionByProject(ok => loaded = ok);
                if (!loaded) Console.WriteLine("no dimensions kept for the project yet: run online first");
            }
            string a1 = rest.Count > 1 ? rest[1] : null, a2 = rest.Count > 2 ? rest[2] : null;
            switch (rest.FirstOrDefault())
            {
                case "dimensions":
                    return Show<bool>(done => shop.GetTagDimensionByProject(done), ok => ResInfoConfig.Instance.curTagItems.Select(t => t.businessKey + " = " + t.tagId));
                case "categories":
                    return Show<List<BookShopClassify>>(done => shop.GetFrontCategory(new FrontCategoryFliter().SetDimensionId("ONLINE_OPUS").SetTagId(a1), done),
                        l => l.Select(c => c.classifyId + "  " + c.name + "  (in " + c.parentId + ")"));
                case "second":
                    return Show<List<BookShopClassify>>(done => shop.GetFrontCategoryByDimensionId(new FrontCategoryFliter().SetDimensionId("ONLINE_OPUS"), done),
                        l => l.Select(c => c.classifyId + "  " + c.name + "  (in " + c.parentId + ")"));
                case "books":
                    return Show<List<Book>>(done => shop.GetFrontCategoryList(new FrontCategoryResFliter().SetDimensionId("ONLINE_OPUS").SettagId(a1).SetWords(a2).SetPage(1).SetSize(20), done),
                        l => l.Select(b => b.resId + "  " + b.name + "  " + b.author));
                case "book":
                    return Show<FrontCategoryResItem>(done => shop.GetFrontCategoryResInfo(a1, done), b => new[] { b == null ? "not found" : b.id + "  " + b.name + "  " + b.author + "  v" + b.version });
                case "collect":
                    Show<bool>(done => shop.BatchCollectBook(rest.Skip(1).ToList(), done), ok => new[] { "collected: " + ok });
                    return Favorites(shop, null);
                case "uncollect":
                    Show<bool>(done => shop.DelCollectBookList(rest.Skip(1).ToList(), done), ok => new[] { "removed: " + ok });
                    return Favorites(shop, null);
                case "favorites":
                    return Favorites(shop, a1);
                case "check":
                    return Show<bool>(done => shop.CheckBookCollectedStatus(a1, done), ok => new[] { a1 + (ok ? " is" : " is not") + " a favourite" });
                case "sync":
                    EbookDbMgr.Instance.SyncDataOnline();
                    Func<int> pending = () => SQLite.SqliteMgr.Intance.Select<SyncDataInfo>("userId = @p0", SqlUtils.Instance.GetUserId()).Count;
                    Console.WriteLine(Example107.Frames(() => pending() == 0) ? "sent the offline changes" : pending() + " changes not sent");
                    return Favorites(shop, null);
                case "table":
                    EbookDbMgr.Instance.Init(null);
                    var table = new SDataBase<Book>();
                    Console.WriteLine(a1 == "drop" ? "dropped: " + table.DelTable() : "created: " + table.CreateTable());
                    return 0;
            }
            Console.Error.WriteLine("usage: see examples/Example123.cs");
            return 2;
        }

        private static int Favorites(IEbookMarket shop, string words)
        {
            return Show<List<CollectBookInfo>>(done => shop.GetCollectBookList("", words, done), l => new[] { l.Count + " favourites" }.Concat(l.Select(b => b.collectBookId + "  " + b.name)));
        }

        /// <summary>Calls the shop, runs frames until it answers, prints the answer.</summary>
        private static int Show<T>(Action<Action<T>> call, Func<T, IEnumerable<string>> lines)
        {
            bool answered = false;
            T answer = default(T);
            call(a => { answer = a; answered = true; });
            if (!Example107.Frames(() => answered))
            {
                Console.WriteLine("no answer");
                return 1;
            }
            foreach (var line in lines(answer)) Console.WriteLine(line);
            return 0;
        }
    }
}
