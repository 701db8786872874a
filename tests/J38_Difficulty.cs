/*
 * Tests how DifficultySetup applies Difficulty.DifficultyLevel to health. Level rebuilds a scene
 * with a player and a 10-HP enemy at a given level and lets the setup run for two frames. Each
 * test puts the level back to easy.
 */
using UnityEngine;
using Xunit;

public class J38_Difficulty : GameTest
{
    static (Health player, Health enemy) Level(Difficulty.Level level)
    {
        // Reset happens here because the second test builds several scenes in one test.
        Host.Reset();
        Difficulty.DifficultyLevel = level;
        var player = Player(Vector2.zero).GetComponent<Health>();
        var enemy = new GameObject("Enemy").AddComponent<Health>();
        enemy.MaxHP = 10;
        new GameObject("Setup").AddComponent<DifficultySetup>();
        Host.Step(2);
        return (player, enemy);
    }

    [Fact]
    public void J38_brutal_lowers_the_players_health_cap()
    {
        var (player, _) = Level(Difficulty.Level.brutal);
        Assert.Equal(8, player.HPLeft);
        Assert.Equal(8, player.MaxHP);
        Difficulty.DifficultyLevel = Difficulty.Level.easy;
    }

    [Fact]
    public void Gentler_levels_halve_health_and_keep_the_player_cap()
    {
        foreach (var level in new[] { Difficulty.Level.easy, Difficulty.Level.medium, Difficulty.Level.hard })
        {
            var (player, enemy) = Level(level);
            // Easy and medium are told apart from hard by enum order; at those levels the enemy's
            // 10 HP halves to 5 and the player's cap is 500 rather than 1000.
            bool easy = level <= Difficulty.Level.medium;
            Assert.Equal(easy ? 5 : 10, enemy.MaxHP);
            Assert.Equal(easy ? 500 : 1000, player.MaxHP);
        }
        Difficulty.DifficultyLevel = Difficulty.Level.easy;
    }
}
