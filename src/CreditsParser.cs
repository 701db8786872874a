using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreditsParser
{
    List<string> names;
    public CreditsParser(TextAsset textAsset)
    {
        Parse(textAsset);
    }

    /// <summary>
    /// One trimmed name per line, sorted alphabetically; blank lines stay in as empty entries,
    /// which sort first.
    /// </summary>
    void Parse(TextAsset textAsset)
    {
        names = textAsset.text.Split('\n')
            .Select(s => s.Trim())
            .OrderBy(s => s)
            .ToList();
    }

    public IEnumerable<string> GetInOrder()
    {
        return names;
    }

    public IEnumerable<string> GetRandom()
    {
        // Sorts the stored list in place, so GetInOrder returns this shuffled order afterwards.
        names.Sort((a, b) => UnityEngine.Random.Range(int.MinValue, int.MaxValue));
        return names;
    }
}
