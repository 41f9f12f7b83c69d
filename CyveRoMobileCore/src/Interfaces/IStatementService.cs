/*
 * Contract for parsing a list of statements with their arguments against a view model, starting
 * from a default predicate value; the view model, the predicate result and a negation flag are
 * settable properties.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IStatementService<T> where T : IMobileViewModelProperties
    {
        bool AddNegation { get; set; }
        bool PredicateResult { get; set; }
        T ViewModel { get; set; }
        Task ParseStatements(T viewModel, bool predicateDefaultValue, List<string> statements, List<string> arguments);
    }
}
