/*
 * Runs one of two actions under the lock object of an ILockable, testing the condition once before
 * taking the lock and again inside it, so the lock is skipped when no action would run.
 */
using System.Threading;
using Aim;

namespace System
{
	public static class Aim_LockableExtensions
	{
	    public static void Lock<T>(this T lockable, Func<bool> condition, Action conditionTrueAction, Action conditionFalseAction = null)
            where T : ILockable
	    {
            Throw.IfNull(condition, "condition");
            // A missing lockable, lock object or true action returns silently; only a null
            // condition is rejected.
            if (null == lockable || null == lockable.GetLockObject() || null == conditionTrueAction) return;
            if (condition())
            {
                // GetLockObject is called again for Enter and for Exit, so it must return the same
                // object each time.
                Monitor.Enter(lockable.GetLockObject());
                try
                {
                    if (condition()) conditionTrueAction();
                    else if (null != conditionFalseAction) conditionFalseAction();
                }
                finally
                {
                    Monitor.Exit(lockable.GetLockObject());
                }
            }
            else if (null != conditionFalseAction)
            {
                Monitor.Enter(lockable.GetLockObject());
                try
                {
                    if (condition()) conditionTrueAction();
                    else conditionFalseAction();
                }
                finally
                {
                    Monitor.Exit(lockable.GetLockObject());
                }
            }
	    }
    }
}
