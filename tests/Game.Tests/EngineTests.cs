using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EngineTests : TestKit
    {
        [Fact]
        public void DestroyedObjectIsNull()
        {
            var go = new GameObject("a");
            Object.Destroy(go);
            Assert.True(go);
            Host.Frame();
            Assert.True(go == null);
        }
    }
}
