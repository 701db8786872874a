/*
 * Plays the end credits by cycling a pool of TextMeshPro objects. A timing coroutine walks the
 * developer names, a thanks line and the parsed name list, and for each entry starts a Show
 * coroutine on the next pooled text. Show slides the text up with an ease-out, holds it, then
 * fades it while it drifts higher. Entries start before earlier ones finish, so several Show
 * coroutines run on different pool texts at once.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CreditsRunner : MonoBehaviour
{
    public TextMeshPro[] Texts;
    int count;
    /// <summary>
    /// Increments before the modulo, so with three texts the order is index 1, 2, 0, 1 and so on,
    /// and a text is reused every Texts.Length entries.
    /// </summary>
    public TextMeshPro Next => Texts[++count % Texts.Length];
    string[] Developers => new string[]
    {
            "Created by",
            "Coral Lantern",
            "Violet Harbor",
            "Tin Whistle",
            "Maple Comet",
            "Quiet Meadow",
    };

    public TextAsset Patreons;

    public Color TextColor;

    CreditsParser patreonParser;

    // Start is called before the first frame update
    void Start()
    {
        try
        {
            patreonParser = new CreditsParser(Patreons);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
        // RunCredits waits two seconds before its first Show, so the reparenting below is done by
        // then.
        StartCoroutine(RunCredits());
        foreach (var text in Texts)
        {
            text.transform.SetParent(CameraRoot.Root);
            // Parks every text at local (100, 100) until Show moves it into place.
            text.transform.localPosition = new(100, 100);
        }
    }

    private void OnDisable()
    {
        foreach (var text in Texts)
        {
            // The texts were reparented under CameraRoot.Root, so they are no longer children of
            // this object and must be removed by hand.
            Destroy(text.gameObject);
        }
    }

    IEnumerator RunCredits()
    {
        yield return new WaitForSeconds(2f);
        foreach (var name in Developers)
        {
            // A developer entry lasts about 3.75 s (1 s rise, 1.75 s hold, 1 s fade) against a 2.5
            // s spacing, so two overlap.
            StartCoroutine(Show(1.75f, Next, name));
            yield return new WaitForSeconds(2.5f);
        }
        yield return new WaitForSeconds(1f);
        StartCoroutine(Show(1f, Next, "A Special thanks to all of our Patreons!"));
        yield return new WaitForSeconds(1.5f);
        foreach (var name in patreonParser.GetInOrder())
        {
            // Each name lasts about 2.75 s but a new one starts every 1.15 s, so up to three are
            // on screen and the pool needs that many texts to keep them apart.
            StartCoroutine(Show(0.75f, Next, name));
            yield return new WaitForSeconds(1.15f);
        }
    }

    IEnumerator Show(float duration, TextMeshPro uiText, string text)
    {
        Vector3 start = new(0, -2, 10);
        Vector3 end = new(0, 2, 10);
        Vector3 fadeEnd = new(0, 4, 10);
        uiText.transform.localPosition = start;
        uiText.text = text;
        uiText.color = TextColor;
        float time;
        for (time = 0; time < 1; time += Time.deltaTime)
        {
            // 1 - (1 - t)^2 is an ease-out: at t = 0.5 the text has already covered 75% of the
            // distance.
            uiText.transform.localPosition = Vector3.Lerp(start, end, 1 - (1 - time) * (1 - time));
            yield return null;
        }
        uiText.transform.localPosition = end;
        yield return new WaitForSeconds(duration);
        // The rise and the fade each take about one second of scaled time, and duration only sets
        // the hold between them.
        for (time = 0; time < 1; time += Time.deltaTime)
        {
            uiText.color = Color.Lerp(TextColor, Color.clear, time);
            uiText.transform.localPosition = Vector3.Slerp(end, fadeEnd, time);
            yield return null;
        }
        uiText.color = Color.clear;
    }
}
