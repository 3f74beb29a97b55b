/*
 * Animates a loading ellipsis on a text. Starting from its original content, it cycles through
 * one, two and three trailing dots and back, one step per delay, for as long as the object stays
 * enabled.
 */
using PeldeLix.Module.Invoke;
using TMPro;
using UnityEngine;

public class TextLoader : MonoBehaviour
{
    public TMP_Text text;
    private string initialText;
    public float delay = 0.2f;
    private Sequence seq;

    private void Awake()
    {
        initialText = text.text;
    }

    private void OnEnable()
    {
        // Any running sequence is stopped first so that re-enabling never leaves two loops writing
        // the text.
        if(seq != null && seq.IsRunning)
            seq.StopNow();
        
        seq = Sequence.Create();
        seq.AddDelay(delay).AddMethod(() =>
            {
                text.text = initialText + ".";
            })
            .AddDelay(delay).AddMethod(() =>
            {
                text.text = initialText + "..";
            })
            .AddDelay(delay).AddMethod(() =>
            {
                text.text = initialText + "...";
            })
            .AddDelay(delay).AddMethod(() =>
            {
                text.text = initialText;
            })
            .RunRepeat(int.MaxValue);
    }

    private void OnDisable()
    {
        if(seq != null && seq.IsRunning)
            seq.StopNow();
    }
}
