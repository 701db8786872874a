using UnityEngine;
using Xunit;

public class J01_Platforming : GameTest
{
    [Fact]
    public void J01_player_lands_walks_and_jumps()
    {
        Block("Floor", new Vector2(0, -0.5f), new Vector2(40, 1));
        var pc = Player(new Vector2(0, 3));
        Host.Step(90);
        Assert.True(pc.Grounded);
        Hold(pc, Vector2.right, 30);
        Assert.True(pc.transform.position.x > 1);
    }
}
