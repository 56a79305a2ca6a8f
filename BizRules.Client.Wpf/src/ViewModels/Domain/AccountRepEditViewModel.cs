/*
 * Edit screen for an AccountRepDataModel; it adds nothing to EditViewModel beyond passing through
 * the model and event aggregator.
 */
using BizRules.DataModels;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
    public class AccountRepEditViewModel : EditViewModel<AccountRepDataModel>
    {
        public AccountRepEditViewModel(AccountRepDataModel dataModel, IEventAggregator events)
            : base(dataModel, events)
        {
        }
    }
}
