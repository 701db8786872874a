/*
 * Builds a sorted list of credit names from a text asset, one name per line, and hands it out
 * either alphabetically or after shuffling it in place.
 */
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

    void Parse(TextAsset textAsset)
    {
        // Each line is trimmed, which also strips a carriage return left by CRLF endings, and a
        // trailing newline yields an empty entry that sorts first.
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
        // Replaces the stored list, so GetInOrder returns this shuffled order afterwards.
        names = names.OrderBy(n => UnityEngine.Random.value).ToList();
        return names;
    }
}
