/// <summary>
/// Static difficulty setting, easy until set, with flags derived from it: hard and brutal mean hard
/// enemies, easy and medium mean easy enemies, brutal alone means low health and a tight guard, and
/// easy alone means an easy guard.
/// </summary>
public class Difficulty
{
    public enum Level { easy, medium, hard, brutal }

    public static Level DifficultyLevel { get; set; }

    public static bool HardEnemies => DifficultyLevel == Level.hard || DifficultyLevel == Level.brutal;
    public static bool EasyEnemies => DifficultyLevel == Level.medium || DifficultyLevel == Level.easy;
    public static bool LowHealth => DifficultyLevel == Level.brutal;
    public static bool TightGuard => DifficultyLevel == Level.brutal;
    public static bool EasyGuard => DifficultyLevel == Level.easy;
}
