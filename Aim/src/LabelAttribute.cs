/*
 * Attribute carrying a display label for any code element, at most one per element; the text is
 * empty, given literally, or read from a resource through ResourceHelper by resource type and
 * name.
 */
using Aim.Res;

namespace Aim
{
    [System.Serializable]
    [System.AttributeUsage( System.AttributeTargets.All, AllowMultiple = false )]
    public class LabelAttribute : System.Attribute, ILabelAttribute
    {
        public LabelAttribute() : this(System.String.Empty)
        {

        }

        public LabelAttribute(string labelText)
        {
            LabelText = labelText;
        }

        /// <summary>
        /// The resource is looked up when the attribute instance is constructed.
        /// </summary>
        public LabelAttribute(System.Type resType, string resName)
        {
            LabelText = ResourceHelper.GetResourceLookup<string>(resType, resName);
        }

        public string LabelText { get; set; }
    }
}
