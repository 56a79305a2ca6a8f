namespace Aim
{
    /// <summary>
    /// For use in validating object lock against.  mostly useful because you can't lock against primitives.
    /// </summary>
    [System.Serializable]
    public sealed class Locker : ILockable
    { 
        public object GetLockObject()
        {
            return this;
        }
    }
}
