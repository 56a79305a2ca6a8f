/*
 * Class-level attribute attaching help text to the member named in MemberName; the text is empty,
 * given directly, or read from a resource by resource type and name through ResourceHelper when
 * the attribute is constructed.
 */
using Aim.Res;

namespace Aim
{
    [System.Serializable]
    public class OverrideHelpAttribute : OverrideAttribute, IHelpAttribute
    {
        public OverrideHelpAttribute(string memberName)
            : this(memberName, System.String.Empty)
        {

        }

        public OverrideHelpAttribute(string memberName, string helpText)
            : base(memberName)
        {
            HelpText = helpText;
        }

        public OverrideHelpAttribute(string memberName, System.Type resType, string resName)
            : base(memberName)
        {
            HelpText = ResourceHelper.GetResourceLookup<string>(resType, resName);
        }

        #region IHelpAttribute Members

        public string HelpText { get; set; }

        #endregion 
    }
}
