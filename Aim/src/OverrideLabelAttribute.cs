/*
 * Class-level attribute attaching a label text to the member named in MemberName, supplied empty,
 * given directly, or read from a resource by type and name through ResourceHelper.
 */
using Aim.Res;

namespace Aim
{
    [System.Serializable]
    public class OverrideLabelAttribute : OverrideAttribute, ILabelAttribute
    {
        /// <summary>
        /// The property name becomes MemberName on the base class.
        /// </summary>
        public OverrideLabelAttribute(string propertyName)
            : this(propertyName, System.String.Empty)
        {

        }

        public OverrideLabelAttribute(string propertyName, string labelText)
            : base(propertyName)
        {
            LabelText = labelText;
        }

        public OverrideLabelAttribute(string propertyName, System.Type resType, string resName)
            : base(propertyName)
        {
            LabelText = ResourceHelper.GetResourceLookup<string>(resType, resName);
        }

        #region ILabelAttribute Members

        public string LabelText { get; set; }

        #endregion 
    }
}
