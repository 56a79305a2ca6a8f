/*
 * A ScreenAreaViewModel for tool panels that only passes the aggregator through to its base.
 */
namespace BizRules.Client.Wpf.ViewModels
{
    using Caliburn.Micro;

    public class ToolAreaViewModel : ScreenAreaViewModel
    {
        public ToolAreaViewModel(IEventAggregator events) : base(events) { }
    }
}
