/*
 * Declares a callback type that takes text and a result cap and returns an untyped sequence.
 */
using System.Collections.Generic;
using System.Collections;

namespace GarsaTia.View.Controls
{
    public delegate IEnumerable AutoCompleteEventHandler(string text, int maxResults);
}
