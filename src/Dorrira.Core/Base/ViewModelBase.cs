/*
 * Adds nothing to ObservableObject; view models derive from it as a common base.
 */
namespace Dorrira.Core.Base
{
    public abstract class ViewModelBase : ObservableObject
    {
        protected ViewModelBase()
        {
        }
    }
}
