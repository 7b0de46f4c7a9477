/*
 * Declares two empty classes, ILoanService and LoanService, with LoanService deriving from
 * ILoanService.
 */
using Dorrira.Core;

namespace Dorrira.Modules.Books.Services
{
    public class ILoanService
    {
        public ILoanService()
        {
        }
    }

    public class LoanService : ILoanService
    {
        public LoanService()
        {
        }
    }
}
