/*
 * Tests achievement unlocks. The Achieved helper reads the SteamAchivement singleton's private
 * list by reflection and finds the entry whose ID matches. Each test clears the singleton first so
 * that unlocks start from nothing.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class J34_Achievements : GameTest
{
    static bool Achieved(string id)
    {
        var all = Get<IList>(SteamAchivement.Instance, "achivements").Cast<object>();
        // First throws if no entry has this ID, so only listed IDs may be passed.
        return Get<bool>(all.First(a => Get<string>(a, "achivementID") == id), "achieved");
    }

    [Fact]
    public void J34_petting_the_dog_unlocks_its_achievement()
    {
        Set(typeof(SteamAchivement), "instance", null);
        // The dog is a trigger block at x 3. The walker starts out of reach at 0 and then moves
        // onto it.
        var dog = Block("Dog", new Vector2(3, 0), Vector2.one, "Default", true).AddComponent<AchievePlz>();
        dog.AchivementID = "PET_THE_DOG";
        var walker = Block("Walker", new Vector2(0, 0), Vector2.one, "Default");
        Host.Step(4);
        Assert.False(Achieved("PET_THE_DOG"));
        walker.transform.position = new Vector3(3, 0);
        Host.Step(4);
        Assert.True(Achieved("PET_THE_DOG"));
        // The AchievePlz component disables itself after it unlocks.
        Assert.False(dog.enabled);
        Assert.False(Achieved("KILL_WOLF"));
    }

    [Fact]
    public void Unknown_or_miscased_ids_unlock_nothing_and_do_not_throw()
    {
        Set(typeof(SteamAchivement), "instance", null);
        // The lowercase ID, an unknown one and null all unlock nothing, and none of them throws.
        SteamAchivement.Instance.Unlock("kill_wolf");
        SteamAchivement.Instance.Unlock("NO_SUCH_THING");
        SteamAchivement.Instance.Unlock(null);
        Assert.False(Achieved("KILL_WOLF"));
        SteamAchivement.Instance.Unlock("KILL_WOLF");
        Assert.True(Achieved("KILL_WOLF"));
    }
}
