/*
 * Checks that loading the boot scene again after start, then running three frames, leaves exactly
 * one live object whose name begins with UIRoot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Simulation;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void InitializerCreatesOneUIRootHoweverOftenTheBootSceneLoads()
        {
            using (new GameRun())
            {
                Assert.NotNull(GameObject.Find("UIRoot"));
                Engine.LoadScene(0);
                Engine.Run(3);
                Assert.Single(Engine.LiveObjects(), g => g.name.StartsWith("UIRoot"));
            }
        }
    }
}
