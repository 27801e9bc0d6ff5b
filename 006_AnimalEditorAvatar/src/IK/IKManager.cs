using System.Collections.Generic;
using System.Linq;
using AnimalEditor.Common;
using AnimalEditor.IK.Controllers;
using UnityEngine;

namespace AnimalEditor.IK.Controllers
{
    /// <summary>One IK controller of an avatar: its kind (008's IKControllerType), its name in the config, and its solver.</summary>
    public abstract class IKController
    {
        public IKControllerType Type { get; protected set; }
        public string Name { get; protected set; }

        /// <summary>The solver component the controller drives (added switched off).</summary>
        public abstract IKSolverComponent Solver { get; }

        /// <summary>Runs the solver once, after the animation and the body-shape parts.</summary>
        public virtual void LateUpdate0()
        {
            if (Solver && Solver.enabled) Solver.Solve();
        }
    }
}

namespace AnimalEditor.IK
{
    /// <summary>
    /// A solver on the avatar (a plain stand-in of the IK asset's solver: it keeps its bones, target
    /// and weights and counts the times it was solved; no bone is moved).
    /// </summary>
    public class IKSolverComponent : Behaviour
    {
        public float weight = 1f;
        public Transform[] bones = new Transform[0];
        public Transform target;
        public int solveCount;

        public void Solve() { solveCount++; }
    }

    /// <summary>The grounder of a four-legged animal (its legs' bones, pelvis and head).</summary>
    public class AnimalGrounderIK : IKSolverComponent
    {
        public QuarGrounderInfo info;
    }

    /// <summary>A three-bone limb reaching for its target.</summary>
    public class LimbIK : IKSolverComponent
    {
        public LimbIKInfo info;
        public AvatarIKGoal goal;
    }

    public class IKQuarGrounderController : IKController
    {
        public AnimalGrounderIK animalGrounderIk;
        public override IKSolverComponent Solver { get { return animalGrounderIk; } }

        public IKQuarGrounderController(GameObject go, QuarGrounderInfo info)
        {
            Type = IKControllerType.QuarGrounder;
            Name = info.ElementName;
            animalGrounderIk = go.AddComponent<AnimalGrounderIK>();
            animalGrounderIk.enabled = false;
            animalGrounderIk.info = info;
            animalGrounderIk.weight = info.weight;
            animalGrounderIk.bones = IKManager.FindBones(go.transform, (info.frontLegs ?? new string[0]).Concat(info.backLegs ?? new string[0]));
        }
    }

    public class IKLimbController : IKController
    {
        public LimbIK limbIk;
        public override IKSolverComponent Solver { get { return limbIk; } }

        public IKLimbController(GameObject go, LimbIKInfo info)
        {
            Type = IKControllerType.LimbIK;
            Name = info.ElementName;
            limbIk = go.AddComponent<LimbIK>();
            limbIk.enabled = false;
            limbIk.info = info;
            limbIk.goal = info.goal;
            limbIk.weight = info.IKPositionWeight;
            limbIk.bones = IKManager.FindBones(go.transform, new[] { info.bone1, info.bone2, info.bone3 });
            limbIk.target = IKManager.FindBones(go.transform, new[] { info.target }).FirstOrDefault();
        }
    }

    /// <summary>
    /// The IK of an avatar made from its skeleton's IK config: one grounder controller a
    /// QuarGrounder entry, one limb controller a Limb entry; the avatar runs them after each frame's
    /// body-shape adjustment (LateUpdate0).
    /// </summary>
    public class IKManager : MonoBehaviour
    {
        readonly List<IKController> _controllers = new List<IKController>();

        public IList<IKController> Controllers { get { return _controllers; } }

        public static IKManager CreateIKManager(GameObject go, IKConfig config)
        {
            var manager = go.GetComponent<IKManager>() ?? go.AddComponent<IKManager>();
            manager._controllers.Clear();
            foreach (var info in config.QuarGrounderInfos ?? new QuarGrounderInfo[0])
                manager._controllers.Add(new IKQuarGrounderController(go, info));
            foreach (var info in config.LimbInfos ?? new LimbIKInfo[0])
                manager._controllers.Add(new IKLimbController(go, info));
            return manager;
        }

        public List<IKController> GetIKControllersByType(IKControllerType type)
        {
            return _controllers.Where(c => c.Type == type).ToList();
        }

        public void LateUpdate0()
        {
            foreach (var controller in _controllers) controller.LateUpdate0();
        }

        internal static Transform[] FindBones(Transform root, IEnumerable<string> names)
        {
            var all = root.GetComponentsInChildren<Transform>(true);
            return names.Where(n => !string.IsNullOrEmpty(n))
                .Select(n => all.FirstOrDefault(t => t.name == n))
                .Where(t => t).ToArray();
        }
    }
}
