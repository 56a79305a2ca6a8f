/*
 * Plain auto-property class that, unlike the others, does not derive from DomainBase.
 */
using Aim;

namespace BizRules.DataModels
{
    public class PocoDataModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Something { get; set; }
    }
}
