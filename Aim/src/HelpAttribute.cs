namespace Aim
{
    using System;

    /// <summary>
    /// This attribute is used on Components or Members to provide help
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class HelpAttribute : Attribute, IHelpAttribute
    {
        /// <summary>
        /// Creates a new instance of the <see cref="HelpAttribute"/> class.
        /// </summary>
        public HelpAttribute()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="HelpAttribute"/> class.
        /// </summary>
        /// <param name="helpText"></param>
        public HelpAttribute(string helpText)
        {
            this.HelpText = helpText;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="HelpAttribute"/> class.
        /// </summary>
        /// <param name="resType"></param>
        /// <param name="resName"></param>
        public HelpAttribute(Type resType, string resName)
        {
            this.HelpText = ResourceHelper.GetResourceLookup<string>(resType, resName);
        }

        /// <summary>
        /// The help text
        /// </summary>
        public string HelpText { get; set; }
    }
}
