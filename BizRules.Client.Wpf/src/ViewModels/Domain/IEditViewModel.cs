/*
 * Extends Caliburn.Micro's IScreen with a read-only DataModel getter typed only as object.
 */
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels.Domain {
    public interface IEditViewModel : IScreen {
        object DataModel { get; }
    }
}
