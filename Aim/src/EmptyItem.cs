namespace Aim
{
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.ComponentModel;

    /// <summary>
    /// Represents an empty object, which behaves like an empty DynamicObject, but does not throw errors, when members are called.
    /// Can be used to mark (New) items etc.
    /// </summary>
    public class EmptyItem : DynamicObject
    {
        private static object[] SingleEmptyItem = new[] { new EmptyItem() };

        /// <summary>
        /// This DisplayName will be shown as a representation in UI elements
        /// </summary>
        public string __DisplayName { get; set; }

        /// <summary>
        /// if set to true, this item will be identified as a new item
        /// </summary>
        public bool __IsNewItem { get; set; }

        /// <summary>
        /// gets the ((None)) string when the __DisplayName is null, otherwise it returns the __DisplayName
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (null != __DisplayName)
                return __DisplayName;
            else return Res.Msgs.NoneParens;
        }

        /// <summary>
        /// Concats the passed in items with a single EmptyItem on the front.
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static IEnumerable<object> Concat(IEnumerable<object> items)
        {
            return SingleEmptyItem.Concat(items);
        }

        /// <summary>
        /// This member never fails, always returns null
        /// </summary>
        /// <param name="binder"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            return true;
        }


    }
}
