using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void MenuButtonsLoadTheirScenes()
    {
        Game.Load("Start");
        Object.FindObjectOfType<Scene>().StartCredits();
        Game.Run(0.02f);
        Assert.Equal("Credits", Game.scene);
        Object.FindObjectOfType<Scene>().BacktoStart();
        Game.Run(0.02f);
        Assert.Equal("Start", Game.scene);
        Object.FindObjectOfType<Scene>().StartGame();
        Game.Run(0.02f);
        Assert.Equal("SampleScene", Game.scene);
    }
}
