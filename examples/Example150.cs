using System;
using System.IO;
using System.Linq;
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.RestClient;
using PririNia.RestClient.Api;
using PririNia.RestClient.RxApi;
using PririNia.RestClient.Service;
using UnityEngine;

namespace Examples
{
    // 150's REST services against the stand-ins at ROOT (cp -r examples/Data107 DATA; mono out/LocalServer.exe 8107 DATA &,
    // ROOT http://localhost:8107/): the business, user-centre and upload hosts are ROOT/bs, set at run time as 157 does,
    // and every request is signed with the token "reader".
    //   mono out/Examples.exe 150 ROOT categories DIMENSION [TAG]   the categories of a dimension (dim-opus) or under TAG
    //   mono out/Examples.exe 150 ROOT resources DIMENSION TAG       the resources of a category; recommend: the recommended ones
    //   mono out/Examples.exe 150 ROOT detail ID | url ID [PLATFORM]
    //   mono out/Examples.exe 150 ROOT theme NAME ID...               a theme pack with the resources
    //   mono out/Examples.exe 150 ROOT store CATALOG FILE             uploads FILE into a new catalog of the personal store
    //   mono out/Examples.exe 150 ROOT school USER                    the user's school, its categories and resources
    //   mono out/Examples.exe 150 ROOT copymap CATALOG FILE NAME      saves FILE as a map, renames it NAME, lists the catalog
    //   mono out/Examples.exe 150 ROOT account TOKEN FILE             avatar upload and download, logout
    //   mono out/Examples.exe 150 ROOT version VERSION TYPE           a client version log
    public static class Example150
    {
        public static int Run(string[] args)
        {
            string root = args[0].TrimEnd('/'), host = root.Substring(root.IndexOf("://", StringComparison.Ordinal) + 3);
            ResInfoConfig.Instance.Init("Chinese", "China", root + "/bs", host + "/bs", root + "/bs", host + "/bs", host + "/bs", host + "/bs", false);
            Authentication.InitAuthorization("reader", "secret", DateTime.Now, DateTime.Now);
            var go = new GameObject("PririNiaComponent");
            go.AddComponent<RxBusinessServerAdapter>();
            go.AddComponent<FrontCategoryApiService>();
            go.AddComponent<SchoolLibraryApiService>();
            go.AddComponent<RxCopyMapServer>();
            go.AddComponent<RxCommonSessionServer>();
            go.AddComponent<RxSettingServer>();
            go.AddComponent<RxLoginServer>();
            go.AddComponent<UpdateLogLawService>();
            var shop = FrontCategoryApiService.Instance;
            var business = RxBusinessServerAdapter.Instance;
            string a1 = args.Length > 2 ? args[2] : null, a2 = args.Length > 3 ? args[3] : null, a3 = args.Length > 4 ? args[4] : null;
            switch (args.Length > 1 ? args[1] : null)
            {
                case "categories":
                    return Example107.Print(shop.GetFrontCategory(a1, a2), l => l.Select(c => c.id + "  " + c.name));
                case "resources":
                case "recommend":
                    var list = args[1] == "resources" ? shop.GetCategoryCopyList(a1, a2, "", 1, 20, "title") : shop.GetSpecialRecommendationsList(a1, a2, "", 1, 20, "title");
                    return Example107.Print(list, e => new[] { e.total + " in all" }.Concat(e.items.Select(r => r.id + "  " + r.name)));
                case "detail":
                    return Example107.Print(shop.GetResDetail(a1), r => new[] { r.id + "  " + r.name + "  " + r.formatType + "  " + r.description });
                case "url":
                    return Example107.Print(shop.GetResDownLoadUrl(a1, "", a2), u => new[] { u.url });
                case "theme":
                    var pack = Example107.Wait(business.CreateThemePackNode(new ThemePackBean.ThemePackCreateRequest { name = a1 }));
                    if (pack == null) return 1;
                    Example107.Wait(business.AddThemePackResources(new ThemePackBean.ThemePackAddResRequest { themePackNodeId = pack.themePackNodeId, resIds = args.Skip(3).ToList() }));
                    Example107.Print(business.ThemeResCheckAdded(pack.themePackNodeId, new ThemePackBean.ThemePackCheckResRequest { resIds = args.Skip(3).Concat(new[] { "other" }).ToList() }),
                        l => l.Select(c => c.resId + (c.isAdded ? " is in " : " is not in ") + pack.name));
                    return Example107.Print(business.GetThemePackNodeList(), l => l.Select(p => p.themePackNodeId + "  " + p.name));
                case "store":
                    var catalog = Example107.Wait(business.CreatePersonalRepNode(new PersonalRepBean.PersonalRepCreateRequest { name = a1 }));
                    var upload = Example107.Wait(business.GetPersonalResUploadInfo("EBOOK"));
                    if (catalog == null || upload == null) return 1;
                    Console.WriteLine("uploaded to " + upload.upLoadUrl + ": " + UpLoadFileApi.Instance.UploadFile(new FileInfo(a2), upload.distPath, upload.sessionId, true, null, upload.upLoadUrl));
                    var res = Example107.Wait(business.CreatePersonalRes(catalog.nodeId, new PersonalRepBean.PersonalResCreateRequest
                        { title = Path.GetFileName(a2), sessionId = upload.sessionId, resId = upload.resId, formatType = "EBOOK" }));
                    if (res == null) return 1;
                    Example107.Print(business.GetPersonalResList(catalog.nodeId, 1, 20), e => e.items.Select(r => catalog.name + "/" + r.name + "  " + r.resId));
                    return Example107.Print(business.GetPersonalResUrl(res.resId, "reader"), u => new[] { "download: " + u.url });
                case "school":
                    var school = Example107.Wait(SchoolLibraryApiService.Instance.GetUserSchool(a1));
                    if (school == null) return 1;
                    Console.WriteLine(school.school_id + "  " + school.school_name);
                    Example107.Print(SchoolLibraryApiService.Instance.GetSchoolLibraryCategories(""), l => l.Select(c => c.target_code_path + "  " + c.target_name));
                    return Example107.Print(SchoolLibraryApiService.Instance.GetSchoolLibraryResList(school.school_id, "", "1", "20", "", ""),
                        e => new[] { e.total + " school resources" }.Concat(e.items.Select(r => r.id + "  " + r.name)));
                case "copymap":
                    var maps = RxCopyMapServer.Instance;
                    var folder = Example107.Wait(maps.CreateCopyMapCatalog(new CopyMapCatalogBody(a1)));
                    var info = Example107.Wait(maps.GetCopyMapUpLoadInfo(null));
                    if (folder == null || info == null) return 1;
                    var sent = maps.UploadResource(new FileInfo(a2), info.sessionId, info.distPath, info.upLoadUrl);
                    var map = Example107.Wait(maps.CreateCopyMapByCatalogId(folder.categoryId, new CreateCopyMapBody().SetSessionId(info.sessionId)
                        .SetResourceId(info.resourceId).SetResourceDentryId(sent.dentryId).SetTitle(Path.GetFileName(a2)).SetVersion("1")));
                    if (map == null) return 1;
                    Example107.Wait(maps.ModifyCopyMapName(map.id, new CopyMapTitleBody(a3)));
                    Example107.Print(maps.GetCopyMapListByCatalog(folder.categoryId, "", "1", "20", "name"), e => e.items.Select(m => folder.categoryName + "/" + m.name + "  " + m.id));
                    return Example107.Print(maps.GetCopyMapDownLoadUrl(map.id, "reader"), u => new[] { "download: " + u.url });
                case "account":
                    var session = Example107.Wait(RxCommonSessionServer.Instance.GetCommonSession());
                    if (session == null) return 1;
                    var avatar = Example107.Wait(RxSettingServer.Instance.UploadAvatar(new FileInfo(a2), session.session, session.path + "/" + Path.GetFileName(a2)));
                    if (avatar == null) return 1;
                    Example107.Print(RxSettingServer.Instance.GetAvatar(avatar.path.TrimStart('/')), t => new[] { "avatar " + avatar.path + ": " + t.Length + " characters" });
                    return Example107.Print(RxLoginServer.Instance.Logout(a1), _ => new[] { "logged out " + a1 });
                case "version":
                    return Example107.Print(UpdateLogLawService.Instance.GetUpdateLogLaw(a1, a2), v => new[] { v.name + "  " + v.downloadId });
            }
            Console.Error.WriteLine("usage: see examples/Example150.cs");
            return 2;
        }
    }
}
