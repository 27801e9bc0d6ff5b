using AnimalEditor.IK;
using AnimalEditor.IK.Common;
using Xunit;

namespace Tests.AnimalEditor.IK
{
    public class IKTypeTests
    {
        // Serialized IK data stores these enums by value: an unset field means no controller / the
        // body, and member order fixes every other value.
        [Fact]
        public void SerializedValuesFollowMemberOrder()
        {
            Assert.Equal(IKControllerType.None, default(IKControllerType));
            Assert.Equal(FullBodyBipedEffector.Body, default(FullBodyBipedEffector));
            Assert.Equal(3, (int)IKControllerType.QuarGrounder);
            Assert.Equal(FullBodyBipedChain.RightLeg, (FullBodyBipedChain)3);
            Assert.Equal(Axis.Z, (Axis)2);
        }
    }
}
