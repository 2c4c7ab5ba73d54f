/*
 * Adds a typed result to the base async result: SetAsCompleted stores the value before marking
 * completion, and EndInvoke calls the base before returning it.
 */
using System;

class AsyncResult<TResult> : AsyncResultNoResult
{
    TResult m_result = default(TResult);

    public AsyncResult(AsyncCallback asyncCallback, Object state)
        : base(asyncCallback, state)
    { }

    public void SetAsCompleted(TResult result, bool completedSynchronously)
    {
        m_result = result;
        base.SetAsCompleted(null, completedSynchronously);
    }

    new public TResult EndInvoke()
    {
        base.EndInvoke();
        return m_result;
    }
}
