using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GarreLor;
using HDAvatarEditer;
using UnityEngine;

namespace Examples
{
    // mono out/Examples.exe 075 CACHE ROLE [color PART r,g,b[,a]]... [shoes SHOE_ID]
    // 075's HD avatar as a host loads one: ROLE is a role description's resource id (fetched through 151's resource
    // factory with the cache folder CACHE, from the resource platform ResManagerConfig.json names) or a local role XML
    // file; the role is built (its resources fetched, its parts applied) and printed, then each "color" changes the
    // colour of a combined subpart (e.g. Eyebrow) and "shoes" swaps in the shoes a shoe description (an id) names,
    // each followed by the role printed again.
    public static class Example075
    {
        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: 075 CACHE ROLE_ID|ROLE.xml [color PART r,g,b[,a]]... [shoes SHOE_ID]");
                return 2;
            }
            ResFactory.Instance.Init(args[0]);
            CharacterBase role = null;
            bool? ok = null;
            OnCreateCharacterFinished done = (success, r, errors) =>
            {
                ok = success;
                role = r;
                foreach (var e in errors ?? new System.Collections.Generic.List<string>())
                    Console.WriteLine("error: " + e);
            };
            if (File.Exists(args[1]))
                CharacterFactory.LoadRole(args[1], 0, true, done);
            else
                CharacterFactory.LoadRole(new ResId(args[1], "", RESTYPE.XmlFile.ToString()), 0, true, done);
            if (!Frames(() => ok != null) || ok != true)
            {
                Console.WriteLine("role not loaded");
                return 1;
            }
            Print(role);
            for (int i = 2; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "color" && i + 2 < args.Length)
                {
                    var n = args[i + 2].Split(',').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    bool changed = role.ChangeCombineSubPartDiffuseColorByPartname(args[i + 1], new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f));
                    Console.WriteLine("color " + args[i + 1] + (changed ? " changed" : " not changed"));
                    i++;
                }
                else if (args[i] == "shoes")
                {
                    string error = "pending";
                    role.ChangeEditorShoes(new ResId(args[i + 1], "", RESTYPE.XmlFile.ToString()), e => error = e);
                    if (!Frames(() => error != "pending"))
                        Console.WriteLine("shoes: no answer");
                    else
                        Console.WriteLine("shoes " + (error == null ? "changed" : "not changed: " + error));
                }
                else
                {
                    Console.Error.WriteLine("unknown command " + args[i]);
                    return 2;
                }
                Print(role);
            }
            return 0;
        }

        static void Print(CharacterBase role)
        {
            Console.WriteLine("role " + role.name + " style " + role.CharacterStyle + " body type " + role.RolePhysique);
            foreach (var part in role.AvatarRole.ModelsInBody.OrderBy(p => p.PartName))
            {
                var skin = part.model == null ? null : part.model.GetComponentInChildren<SkinnedMeshRenderer>();
                string mats = skin == null ? "" : string.Join(" ", skin.sharedMaterials.Where(m => m != null).Select(m => m.name + "(" + Rgba(m.GetColor("_Color")) + ")").ToArray());
                Console.WriteLine("  " + part.PartName + ": " + (part.model == null ? "-" : PlayerLoopRunner.PathOf(part.model)) + (skin == null || skin.sharedMesh == null ? "" : " vertices " + skin.sharedMesh.vertexCount) + " " + mats);
            }
        }

        static string Rgba(Color c)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2:0.##},{3:0.##}", c.r, c.g, c.b, c.a);
        }

        static bool Frames(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            return done();
        }
    }
}
