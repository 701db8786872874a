/*
 * Derives the player's level from the money held and turns that level into stats. Start calls
 * Setup, which reads the save data, sets the level and applies stats, then fully heals. Update
 * then polls MoneyCounter.Held each frame. Only when the level number changes does it reapply
 * stats and heal 8. UpdateFilly writes bonus health, attack, block and max mana onto the player it
 * finds in the scene.
 */
using UnityEngine;


public partial class ExperienceLevelManager : MonoBehaviour
{
    int currentExp;
    void Start() {
        Setup();
    }
    void Update() {
        if (currentExp != MoneyCounter.Held) {
            currentExp = MoneyCounter.Held;
            if (CurrentLevel != levelFor(currentExp)) { 
                CurrentLevel = levelFor(currentExp);
                LevelUp();
            }
        }
    }
    public void Setup() {
        currentExp = MoneyCounter.Held;
        SaveManager saveManager = SaveManager.Instance;
        if (saveManager) {
            saveData = saveManager.SaveFile.Data;
        }
        CurrentLevel = levelFor(currentExp);
        UpdateFilly();
        
        FindObjectOfType<PlatformingController>().GetComponent<Health>().Heal(9999);
    }
}

public partial class ExperienceLevelManager {
    public int CurrentLevel { get; private set; }
    
    int levelFor(int experience) {
        // Level grows with the square root of money: 0 gives 1, 100 gives 1+1.5 = 2, and 400 gives
        // 1+3 = 4.
        return 1 + (int)(Mathf.Sqrt(experience / 100f) * 1.5f);
    }

    void LevelUp() {
        UpdateFilly();
        FindObjectOfType<PlatformingController>().GetComponent<Health>().Heal(8);
    }
}

public partial class ExperienceLevelManager {
    SaveData saveData;
    public void UpdateFilly() {
        // Each stat steps up every third level, at a different offset. Level 2 gives health 1
        // only; level 4 gives health 1, strength 1 and block 1.
        int healthFor = (CurrentLevel + 1) / 3;
        int strengthFor = CurrentLevel / 3;
        int blockFor = (CurrentLevel - 1) / 3;
        int manaFor = (CurrentLevel) * 2;

        PlatformingController player = FindObjectOfType<PlatformingController>();

        if (!Difficulty.LowHealth) {
            player.GetComponent<Health>().bonusHealth = healthFor * 2;
        }
        player.GetComponent<AttackController>().AttackPower = 2 + strengthFor * 0.5f;
        player.GetComponent<AttackController>().BlockStrength = 4 + blockFor;

        if (saveData != null) {
            Debug.LogWarning("What is this?", this);
            return;
        }
        player.GetComponent<Mana>().SetMax(35 + manaFor);
    }



}
