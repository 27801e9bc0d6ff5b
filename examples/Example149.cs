/*
 * Drives the virtual lab data layer from the command line. Run registers the element-resource
 * choice in the container, sets the temp path used by the lab helpers and dispatches to one of
 * five commands. Make builds a fresh lab in the LabModelInstance singleton and writes it as a zip,
 * while Open reads such a zip back through the same singleton and prints its content. Publish zips
 * an element folder and appends a record to a materials.json list under a server data folder.
 * Download unpacks a lab, fetches its elements while running frames, then registers units and
 * agents; Analytics calls NDDataHelper through init, login, events, logout and release in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Ionic.Zip;
using LitJson;
using RalvoRo;
using RalvoRo.LabFramework;
using UnityEngine;
using VLabObjDownLoad;

namespace Examples
{
    // The virtual lab's data core (149) as its host uses it:
    //   mono out/Examples.exe 149 make LAB.raldedor TYPE...   a new lab with one scene holding an equipment-bar entry and a
    //                                                        placed object of each element type, saved and zipped
    //   mono out/Examples.exe 149 open LAB.raldedor           the lab unpacked and loaded: version, scenes, equipment, settings
    //   mono out/Examples.exe 149 publish DATA ELEMENTDIR ID VERSION
    //                                                        an element package (ELEMENTDIR zipped, as <name>_PC.ele) put in the
    //                                                        local server's data: the content server's files and the materials list
    //   mono out/Examples.exe 149 download LAB.raldedor STORE the lab's elements fetched from the materials service that conf.ini
    //                                                        names, unpacked into STORE, and their units and agents registered
    //   mono out/Examples.exe 149 analytics DIR EVENT...      the analytics SDK (native wrapper) started with DIR, a user logged in,
    //                                                        the events sent, logged out and released
    public static class Example149
    {
        /// <summary>
        /// The container and temp path are set before dispatch, so every command runs with them. A
        /// command given too few arguments throws IndexOutOfRangeException instead of printing
        /// usage.
        /// </summary>
        public static int Run(string[] args)
        {
            // The host's shared choices: element resources come from the download folder.
            DependencyInjection.Build(b => b.RegisterInstance(new DownloadedResources()).As<IVLabCommon>());
            VLabApplication.SystemTempPath = Path.Combine(Path.GetTempPath(), "vlab149");
            // An empty argument list maps to the empty string, which falls through to the usage
            // message and exit code 2.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "make": return Make(args[1], args.Skip(2).ToArray());
                case "open": return Open(args[1]);
                case "publish": return Publish(args[1], args[2], args[3], args[4]);
                case "download": return Download(args[1], args[2]);
                case "analytics": return Analytics(args[1], args.Skip(2).ToArray());
            }
            Console.Error.WriteLine("usage: 149 make LAB TYPE... | open LAB | publish DATA ELEMENTDIR ID VERSION | download LAB STORE | analytics DIR EVENT...");
            return 2;
        }

        /// <summary>
        /// Its only member, always false, is what code resolving IVLabCommon from the container
        /// reads.
        /// </summary>
        private class DownloadedResources : IVLabCommon
        {
            public bool UseLocalResource { get { return false; } }
        }

        private static int Make(string labFile, string[] types)
        {
            var lab = LabModelInstance.Instance;
            // The singleton is reset to a blank lab from an empty JsonData and a new model.
            // SwitchFirstScene is called before sceneModelInstance is read below.
            lab.SetData(new JsonData(), new LabModel_2_0_0.LabModel());
            lab.SwitchFirstScene();
            var scene = lab.sceneModelInstance;
            foreach (var type in types)
            {
                // The object is built from the template that AddEquipTemplateInstance returns, so
                // each type's template has to be added before its object.
                var template = scene.equipmentTemplateModelInstance.AddEquipTemplateInstance(ZalleRa.CreateEquipTemplateData(type));
                scene.equipObjectModelInstance.AddEquipObjectInstance(ZalleRa.CreateEquipObjectDataByEquipTemplate(template, type));
            }
            // One bool and one float setting, which Open reads back under the same keys.
            lab.settingModelInstance.SetValue("XianShiDuShu", false);
            lab.settingModelInstance.SetValue("ZhongLiJiaSuDu", 9.8f);

            // The lab data is saved in the lab folder as LabDataName plus LabConfigSuffix, and
            // that whole folder becomes the zip.
            string folder = RaldeDor.GetLabFilePath();
            RaldeDor.SaveLabDataExt(folder, LabConstants.LabDataName + LabConstants.LabConfigSuffix);
            string full = Path.GetFullPath(labFile);
            // Any old archive is removed first, so the zip is written fresh. File.Delete does
            // nothing when the file is absent.
            File.Delete(full);
            // The directory part goes in with a trailing separator and the name separately. For
            // example, /tmp/a.raldedor gives /tmp/ and a.raldedor.
            bool zipped = RaldeDor.CompressFolder(folder, Path.GetDirectoryName(full) + Path.DirectorySeparatorChar, Path.GetFileName(full));
            Console.WriteLine("saved {0}: {1} ({2} templates, {3} objects)", full, zipped ? "zipped" : "not zipped",
                scene.equipmentTemplateModelInstance.dicEquipTemplateInstance.Count, scene.equipObjectModelInstance.dicEquipObjectInstance.Count);
            return zipped ? 0 : 1;
        }

        private static int Open(string labFile)
        {
            // Unpacking and loading happen in one call. On false, the command stops with exit code
            // 1 and nothing else is read.
            if (!RaldeDor.LoadLabDataFromZip(Path.GetFullPath(labFile)))
            {
                Console.WriteLine("could not load {0}", labFile);
                return 1;
            }
            var lab = LabModelInstance.Instance;
            // LabName and FilePath are read from RaldeDor's static state after the load.
            Console.WriteLine("lab {0} unpacked to {1}", RaldeDor.LabName, RaldeDor.FilePath);
            Console.WriteLine("version {0}, created {1}, {2} scene(s), current {3}", lab.data.version, lab.data.createTime, lab.dicSceneModelInstance.Count, lab.currentSceneID);
            foreach (var scene in lab.dicSceneModelInstance.Values)
            {
                foreach (var template in scene.equipmentTemplateModelInstance.GetAllEquipTemplateInstance())
                {
                    Console.WriteLine("  equipment type {0}: count {1}, group {2}", template.LabObjectType, template.NumCount, template.GroupID);
                }
                foreach (var obj in scene.equipObjectModelInstance.GetAllEquipObjectInstance().Values)
                {
                    Console.WriteLine("  object {0} type {1} at {2}", obj.GUID, obj.LabObjectType, obj.Position);
                }
            }
            Console.WriteLine("settings: XianShiDuShu {0}, ZhongLiJiaSuDu {1}", lab.settingModelInstance.GetValue("XianShiDuShu"), lab.settingModelInstance.GetValue("ZhongLiJiaSuDu"));
            // The element list is taken from the saved lab file itself, parsed again with LitJson,
            // rather than from the loaded models.
            var elements = LabObjDownLoad.GetLabFileContainObj(JsonMapper.ToObject(File.ReadAllText(RaldeDor.FilePath + LabConstants.LabDataName + LabConstants.LabConfigSuffix)));
            // An element with an empty name prints as its ID alone, so an ID of 12 gives "12"
            // rather than "12 ".
            Console.WriteLine("elements used: {0}", string.Join(", ", elements.Select(e => e.ID + (string.IsNullOrEmpty(e.Name) ? "" : " " + e.Name))));
            return 0;
        }

        private static int Publish(string data, string elementDir, string id, string version)
        {
            // TrimEnd drops a trailing slash so GetFileName yields the folder name. For example,
            // elems/Beaker/ gives Beaker instead of an empty string.
            string name = Path.GetFileName(Path.GetFullPath(elementDir).TrimEnd('/'));
            // The same forward-slash string serves as the path under cs/files and as the record's
            // file field.
            string file = "materials/" + name + LabConstants.PublishStandalone + ConstantData.LabObjZipExt;
            string target = Path.Combine(data, "cs", "files", file);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // The old archive is removed so ZipFile.Save writes a new one.
            File.Delete(target);
            using (var zip = new ZipFile())
            {
                zip.AddDirectory(elementDir);
                zip.Save(target);
            }
            string list = Path.Combine(data, "materials", "materials.json");
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            // A missing list starts as an empty JsonData, and SetJsonType makes it serialize as an
            // array even with no entries. An existing list keeps its items, and there is no check
            // for the id, so publishing again appends another entry.
            var materials = File.Exists(list) ? JsonMapper.ToObject(File.ReadAllText(list)) : new JsonData();
            materials.SetJsonType(JsonType.Array);
            var entry = new JsonData();
            entry["id"] = id;
            entry["name"] = name;
            entry["cname"] = name;
            entry["version"] = version;
            // terminal is PublishStandalone with its underscores removed, the same suffix used in
            // the file name.
            entry["terminal"] = LabConstants.PublishStandalone.Replace("_", "");
            entry["type"] = "Element";
            entry["status"] = "PUBLISHED";
            entry["crc"] = "0";
            entry["min_player_version"] = "1.0.0.0";
            entry["sub_class"] = "";
            entry["file"] = file;
            materials.Add(entry);
            File.WriteAllText(list, materials.ToJson());
            Console.WriteLine("published {0} {1} as {2}", name, version, file);
            return 0;
        }

        private static int Download(string labFile, string store)
        {
            // The lab is only unpacked here. The loader reads the lab data from the unpacked file,
            // and LabModelInstance is not filled.
            if (!RaldeDor.UnPackageLabZip(Path.GetFullPath(labFile)))
            {
                return 1;
            }
            // The store is made absolute with a trailing slash because it is joined by plain
            // concatenation below, as in store + unit.ResourceName.
            store = Path.GetFullPath(store) + "/";
            var config = AppConfig.Instance;
            // The loader gets the unpacked lab file, the target folder, and the element state and
            // request URL from AppConfig.
            var loader = new LabObjDownLoad(RaldeDor.FilePath + LabConstants.LabDataName + LabConstants.LabConfigSuffix, store, config.GetLabEleState(), config.GetLabEleRequestURL());
            // Only reports with p at or above 1 are printed, so intermediate progress stays
            // silent.
            loader.ProgressAcion = (l, p) => { if (p >= 1f) Console.WriteLine("download progress {0:P0}", p); };
            var until = DateTime.Now.AddSeconds(20);
            // Frames are run every 5 ms while keepWaiting is true, for at most 20 seconds. If it
            // is still true afterwards, the command returns 1.
            while (loader.keepWaiting && DateTime.Now < until)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            foreach (var zip in loader.GetNeedDownLoadList())
            {
                // An element counts as unpacked when its describe file with LabConfigSuffix
                // exists.
                Console.WriteLine("element {0} {1} version {2}: {3}", zip.ID, zip.Name, zip.LabObjVersion,
                    File.Exists(zip.DescribeFilePath + LabConstants.LabConfigSuffix) ? "unpacked to " + zip.UnPackagePath : "missing");
            }

            // The store becomes LabObjDownLoadPath before LoadLabObjData runs, so the unit data
            // load sees it as the download path.
            ConstantData.LabObjDownLoadPath = store;
            AppData.LoadLabObjData();
            // The keys are copied with ToList, so the loop does not enumerate the live dictionary
            // while agents are added.
            foreach (var type in LabObjUnitManager.ItemsDictionary.Keys.ToList())
            {
                var unit = AppData.LabObjUnitManager.FindObjUnit(type);
                // Units whose ResourceName plus PublishStandalone folder is absent from the store
                // are skipped, so only downloaded elements get an agent.
                if (!Directory.Exists(store + unit.ResourceName + LabConstants.PublishStandalone)) continue;
                EleLoader.AddElementAgent(unit.ResourceName);
                Console.WriteLine("unit {0}: {1} ({2}), agent {3}, number {4}", unit.type, unit.Name, unit.Classificate, unit.LuaAgent, unit.NumberName);
            }
            Console.WriteLine("agent configs: {0}", string.Join(", ", AgentSystem.AgentSystem.singleton.CompConfigPaths.Select(Path.GetFileName)));
            return loader.keepWaiting ? 1 : 0;
        }

        private static int Analytics(string dir, string[] events)
        {
            Directory.CreateDirectory(dir);
            // Each step's result is combined with &=. One failure marks the whole run failed, but
            // the later steps still run and the SDK is always released.
            bool ok = NDDataHelper.InitNDDataSDK("vlab-example", Path.GetFullPath(dir), "1.0.0", "Internal", default(NDDataHelper.ENV_TYPE));
            ok &= NDDataHelper.Login(42);
            foreach (var e in events)
            {
                // An event written as name=value is split at the first '='. One without '=', or
                // starting with it as in =x, is sent whole through the one-argument AddEvent.
                int eq = e.IndexOf('=');
                ok &= eq > 0 ? NDDataHelper.AddEvent(e.Substring(0, eq), e.Substring(eq + 1)) : NDDataHelper.AddEvent(e);
            }
            ok &= NDDataHelper.LoginOut();
            NDDataHelper.ReleaseNDDataSDK();
            Console.WriteLine("analytics {0}; recorded in {1}", ok ? "sent" : "failed", Path.Combine(dir, "NdData.txt"));
            return ok ? 0 : 1;
        }
    }
}
