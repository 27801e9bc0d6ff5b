/*
 * Builds a small Biped bone hierarchy under one character object, registers it for spine touch,
 * and runs one frame so the touch capsules are added. Each ray then goes through the touch
 * handler, and the callback prints each touched region with its type and bone. Rays come from the
 * arguments as a single ray, or from standard input one per line.
 */
using System;
using System.Globalization;
using System.Linq;
using SpineTouchComponent;
using UnityEngine;

namespace Examples
{
    // mono out/Examples.exe 042 < rays.txt     (one ray a line: "ox oy oz dx dy dz"; or the six numbers as arguments)
    // Registers a Biped character standing at the origin, facing -z (bone x axes point back along
    // each limb, as imported Biped rigs do), then passes each ray and prints the regions it touches.
    public static class Example042
    {
        // bone, parent, world position, world rotation (Euler)
        static readonly object[][] Skeleton =
        {
            new object[] { "Bip_Root", "", 0f, 0f, 0f, 0f, 0f, 0f },
            new object[] { "Pelvis", "Bip_Root", 0f, 0.95f, 0f, 0f, 0f, 0f },
            new object[] { "Head", "Pelvis", 0f, 1.5f, 0f, 0f, 0f, -90f },
            new object[] { "LeftOuterBreastAdjust", "Pelvis", 0.09f, 1.28f, -0.1f, 0f, 0f, 0f },
            new object[] { "RightOuterBreastAdjust", "Pelvis", -0.09f, 1.28f, -0.1f, 0f, 0f, 0f },
            new object[] { "L UpperArm", "Pelvis", 0.2f, 1.4f, 0f, 0f, 180f, 0f },
            new object[] { "L Forearm", "L UpperArm", 0.46f, 1.4f, 0f, 0f, 180f, 0f },
            new object[] { "L Hand", "L Forearm", 0.67f, 1.4f, 0f, 0f, 180f, 0f },
            new object[] { "R UpperArm", "Pelvis", -0.2f, 1.4f, 0f, 0f, 0f, 0f },
            new object[] { "R Forearm", "R UpperArm", -0.46f, 1.4f, 0f, 0f, 0f, 0f },
            new object[] { "R Hand", "R Forearm", -0.67f, 1.4f, 0f, 0f, 0f, 0f },
            new object[] { "L Thigh", "Pelvis", 0.1f, 0.9f, 0f, 0f, 0f, 90f },
            new object[] { "L Calf", "L Thigh", 0.1f, 0.5f, 0f, 0f, 0f, 90f },
            new object[] { "L Foot", "L Calf", 0.1f, 0.08f, 0f, -90f, 0f, 0f },
            new object[] { "R Thigh", "Pelvis", -0.1f, 0.9f, 0f, 0f, 0f, 90f },
            new object[] { "R Calf", "R Thigh", -0.1f, 0.5f, 0f, 0f, 0f, 90f },
            new object[] { "R Foot", "R Calf", -0.1f, 0.08f, 0f, -90f, 0f, 0f },
        };

        public static int Run(string[] args)
        {
            // Bones are created in table order, so every parent row appears before its children.
            var character = new GameObject("Character");
            foreach (object[] bone in Skeleton)
            {
                var go = new GameObject((string)bone[0]);
                // A bone with an empty parent hangs directly under the character. Any other parent
                // is found by name among the transforms already created, and First throws if the
                // name is missing.
                Transform parent = (string)bone[1] == "" ? character.transform : character.GetComponentsInChildren<Transform>().First(t => t.name == (string)bone[1]);
                // The table holds world values, so the bone is parented first and its world
                // position and rotation are set afterwards.
                go.transform.SetParent(parent, false);
                go.transform.position = new Vector3((float)bone[2], (float)bone[3], (float)bone[4]);
                // The Euler angles are in degrees, for example -90 about z on Head.
                go.transform.rotation = Quaternion.Euler((float)bone[5], (float)bone[6], (float)bone[7]);
            }
            SpineTouchModule.Instance.RegisterSpineTouch(character, data =>
                Console.WriteLine("  touched " + data.name + " (" + data.spineType + ", bone " + data.spineName + ")"));
            // A single frame is enough for Start to run before any ray is sent.
            PlayerLoopRunner.RunFrames(1); // Start adds the capsules

            // All arguments are joined into one ray line. Otherwise, standard input is split into
            // lines and blank lines are skipped.
            string[] lines = args.Length > 0 ? new[] { string.Join(" ", args) } : Console.In.ReadToEnd().Split('\n');
            foreach (string line in lines.Where(l => l.Trim().Length > 0))
            {
                // Numbers may be separated by spaces, commas or tabs, and they are read in the
                // invariant culture so "0.5" parses the same everywhere. A line with fewer than
                // six numbers throws when n is indexed.
                float[] n = line.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                // Unity's Ray normalises the direction, so only its heading matters.
                var ray = new Ray(new Vector3(n[0], n[1], n[2]), new Vector3(n[3], n[4], n[5]));
                Console.WriteLine("ray " + ray);
                SpineTouchModule.Instance.HandleColliderTouchEvent(ray);
            }
            return 0;
        }
    }
}
