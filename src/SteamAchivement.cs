/*
 * Keeps a fixed in-memory table of achievements and unlocks them on Steam through one lazily
 * created shared instance. The public Unlock(string) finds an entry by its ID, logs an error for
 * an unknown ID and logs any exception rather than throwing. For a match, the private overload
 * sets the local flag, calls SteamUserStats.SetAchievement and then StoreStats, and logs each
 * boolean result.
 */
using Steamworks;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class SteamAchivement
{

    /// <summary>
    /// Created on the first read of Instance, then reused for every later call.
    /// </summary>
    private static SteamAchivement instance;
    private List<Achivement> achivements;
    public static SteamAchivement Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SteamAchivement();
            }
            return instance;
        }
    }

    private SteamAchivement()
    {
        achivements = new List<Achivement>();
        // Lookups compare achivementID exactly, case included, so callers must pass these ID
        // strings.
        achivements.Add(new Achivement() { name = "Pet the Dog", achivementID = "PET_THE_DOG", description = "Find and Pet the Dog", achieved = false });
        achivements.Add(new Achivement() { name = "Lods of emone", achivementID = "GOLD_BAR", description = "Find all the Goldbars in one run", achieved = false });
        achivements.Add(new Achivement() { name = "Defeat Goony", achivementID = "GOONY_DEFEAT", description = "Defeat Goony", achieved = false });
        achivements.Add(new Achivement() { name = "Become the Champion", achivementID = "FISH_DEFEAT", description = "Defeat the previous champion", achieved = false });
        achivements.Add(new Achivement() { name = "Showdown", achivementID = "TINKER_DEFEAT", description = "Confront and defeat the funhating dumbnut", achieved = false });
        achivements.Add(new Achivement() { name = "No Doggy Paddling", achivementID = "KILL_WOLF", description = "Kill one of the large wolves.", achieved = false });
    }

    public void Unlock(string achivementID)
    {
        try
        {
            // FirstOrDefault gives null when no ID matches, which leads to the error log below.
            Achivement achivement = achivements.FirstOrDefault(a => a.achivementID == achivementID);
            if (achivement != null)
            {
                Unlock(achivement);
            }
            else
            {
                Debug.LogError("Achivement " + achivementID + " does not exist");
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }


    private void Unlock(Achivement a)
    {

        Debug.Log("Unlock " + a.name);
        a.achieved = true;
        // SetAchievement runs before StoreStats so the stored stats include the change; both
        // results are only logged.
        Debug.Log(string.Format("Can Set {0}", SteamUserStats.SetAchievement(a.achivementID)));
        Debug.Log(string.Format("Can Save {0}", SteamUserStats.StoreStats()));
    }


    private class Achivement
    {

        public string name;
        public string achivementID;
        public string description;
        public bool achieved;
    }
}
