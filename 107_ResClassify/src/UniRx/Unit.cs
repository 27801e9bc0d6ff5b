// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: Unit, the value of a
// notification that carries none (Observable.Start(Action), FromCoroutine, NextFrame...).
using System;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default { get { return default(Unit); } }

        public bool Equals(Unit other) { return true; }
        public override bool Equals(object obj) { return obj is Unit; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return "()"; }
    }
}
