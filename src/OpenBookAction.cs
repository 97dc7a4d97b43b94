/*
 * Action that opens the book and shows the latest journal entry, doing the same thing instantly
 * whether started or skipped.
 */
using UnityEngine;
using System.Collections;

/// \ingroup Actions
[AddComponentMenu("")]
public class OpenBookAction : Action
{
    public override string ActionName
    {
        get
        {
            return "Open Book";
        }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor)
    {
        Book.Open = true;
        Book.ShowMostRecentJournalEntry();
        // Nothing is awaited.
        yield break;
    }

    public override Coroutine Skip(ActionProcessor processor)
    {
        Book.Open = true;
        Book.ShowMostRecentJournalEntry();
        return null;
    }
}
