/*
 * Declares an empty public model class for loan history, with no members.
 */
namespace Dorrira.Modules.Books.Models
{
    public class LoanHistoryModel
    {
    }
}
