/*
 * Abstract base for class-level attributes that refer to a member by name; several may be applied
 * to one class and derived classes inherit them.
 */
namespace Aim
{
    [System.Serializable]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public abstract class OverrideAttribute : System.Attribute
    {
        protected OverrideAttribute(string memberName)
        {
            MemberName = memberName;
        }

        public string MemberName { get; private set; }
    }
}
