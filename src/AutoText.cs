using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a text into the Text on the same object, one letter every 0.02 s of unscaled time. A new
/// call starts over; on an inactive object the text is set at once.
/// </summary>
public class AutoText : MonoBehaviour
{
    private const float LetterTime = 0.02f;

    public void StartText(string text)
    {
        Text label = GetComponent<Text>();
        StopAllCoroutines();
        if (isActiveAndEnabled)
            StartCoroutine(Type(label, text));
        else
            label.text = text;
    }

    private IEnumerator Type(Text label, string text)
    {
        for (int i = 0; i <= text.Length; i++)
        {
            label.text = text.Substring(0, i);
            float next = Time.unscaledTime + LetterTime;
            while (Time.unscaledTime < next)
                yield return null;
        }
    }
}
