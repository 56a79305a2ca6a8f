/*
 * Names the three states an item can be in during integration.
 */
namespace BizRules.Service
{
    public enum ItemIntegrationState
    {
        Started,
        Succeeded,
        Failed
    }
}
