using System;
using System.Threading;

/// <summary>
/// IAsyncResult for Begin/End call pairs that return no value. The worker calls SetAsCompleted once;
/// EndInvoke waits for that and rethrows the exception the worker stored, if any.
/// </summary>
public class AsyncResultNoResult : IAsyncResult
{
    private const int StatePending = 0;
    private const int StateCompletedSynchronously = 1;
    private const int StateCompletedAsynchronously = 2;

    private readonly AsyncCallback m_AsyncCallback;
    private readonly Object m_AsyncState;
    private int m_CompletedState = StatePending;
    private ManualResetEvent m_AsyncWaitHandle;
    private Exception m_exception;

    public AsyncResultNoResult(AsyncCallback asyncCallback, Object state)
    {
        m_AsyncCallback = asyncCallback;
        m_AsyncState = state;
    }

    /// <summary>
    /// Marks the operation as finished, stores its exception (null on success), wakes any waiter and
    /// invokes the callback. May be called only once.
    /// </summary>
    public void SetAsCompleted(Exception exception, bool completedSynchronously)
    {
        m_exception = exception;

        int prevState = Interlocked.Exchange(ref m_CompletedState,
            completedSynchronously ? StateCompletedSynchronously : StateCompletedAsynchronously);
        if (prevState != StatePending)
        {
            throw new InvalidOperationException("You can set a result only once");
        }

        lock (this)
        {
            if (m_AsyncWaitHandle != null)
            {
                m_AsyncWaitHandle.Set();
            }
        }

        if (m_AsyncCallback != null)
        {
            m_AsyncCallback(this);
        }
    }

    /// <summary>
    /// Blocks until the operation has finished, then rethrows the exception it ended with.
    /// </summary>
    public void EndInvoke()
    {
        if (!IsCompleted)
        {
            AsyncWaitHandle.WaitOne();
        }

        if (m_exception != null)
        {
            throw m_exception;
        }
    }

    #region IAsyncResult Members

    public Object AsyncState
    {
        get { return m_AsyncState; }
    }

    public bool CompletedSynchronously
    {
        get { return Thread.VolatileRead(ref m_CompletedState) == StateCompletedSynchronously; }
    }

    public WaitHandle AsyncWaitHandle
    {
        get
        {
            lock (this)
            {
                if (m_AsyncWaitHandle == null)
                {
                    m_AsyncWaitHandle = new ManualResetEvent(IsCompleted);
                }
                return m_AsyncWaitHandle;
            }
        }
    }

    public bool IsCompleted
    {
        get { return Thread.VolatileRead(ref m_CompletedState) != StatePending; }
    }

    #endregion
}
