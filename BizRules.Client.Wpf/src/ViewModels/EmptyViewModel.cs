/*
 * A Caliburn.Micro screen that does nothing but set its display name to "Empty".
 */
namespace BizRules.Client.Wpf.ViewModels
{
	using Caliburn.Micro;

	public class EmptyViewModel : Screen
    {
		public EmptyViewModel()
		{
			DisplayName = "Empty";
		}
	}
}
