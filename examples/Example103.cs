using System;
using System.IO;
using System.Reflection;
using PostProcessing.Common;
using UnityEngine;

namespace Examples
{
    // mono out/Examples.exe 103 preset.xml [intensity]
    // Puts post-processing on a main camera: with no preset file, adds the example's tint filter (its
    // intensity from the command line) and saves the camera's preset there; with one, loads the preset.
    // Then runs frames and prints the camera's products, their filters' fields and the preset as XML.
    public static class Example103
    {
        public static int Run(string[] args)
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var manager = PostProcessingManager.Instance;
            var loader = new ResLoader();
            string path = args[0];
            if (File.Exists(path))
            {
                var config = XmlUtils.LoadFromXml<PostProcessingConfig>(File.ReadAllText(path));
                foreach (var data in config.PostProcessingFilterDatas)
                    manager.AddComponentDic(data.FilterName, PostProcessingComponent.GetComponentType(data.FilterName));
                manager.Load(config, loader, r => Console.WriteLine("loaded " + config.Name + ": " + (r ? "ok" : r.ErrorMsg)));
            }
            else
            {
                manager.Add(typeof(Example103Tint), loader);
                var tint = (Example103Tint)manager.ProductLst[0].PostProcessingComponentLst[0];
                tint.intensity = args.Length > 1 ? float.Parse(args[1]) : 0.5f;
                File.WriteAllText(path, manager.ToConfig().ToXml());
                Console.WriteLine("saved " + path);
            }
            PlayerLoopRunner.RunFrames(3);
            foreach (var product in manager.ProductLst)
            {
                Console.WriteLine("product " + product.name + (product.IsEnable ? " (on)" : " (off)"));
                foreach (var filter in product.PostProcessingComponentLst)
                    foreach (var field in filter.GetProperties())
                        Console.WriteLine("  " + filter.GetType().Name + "." + field.Name + " = " + field.Value);
            }
            Console.WriteLine(manager.ToConfig().ToXml());
            return 0;
        }
    }

    /// <summary>The example's filter: a colour tint whose public fields are its saved settings.</summary>
    public class Example103Tint : PostProcessingComponent
    {
        public Color color = Color.red;
        public float intensity = 1f;
        public Vector2 offset;

        public override void Init(Action<AsyncResult> completeCb)
        {
            IsReady = true;
            base.Init(completeCb);
        }

        public override PostProcessingFilterData Serialize()
        {
            var data = new PostProcessingFilterData { FilterName = GetType().Name };
            foreach (var field in GetType().GetFields())
                data.PropertyDatas.Add(GetSerializeField(field, this));
            return data;
        }

        public override void Deserialize(PostProcessingFilterData filterData)
        {
            foreach (var property in filterData.PropertyDatas)
                SetSerialzedField(GetType().GetField(property.PropertyName), property, this);
        }
    }
}
