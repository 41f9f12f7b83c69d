/*
 * Contract for building parameterized SQL fragments for IN lists, LIKE searches and single
 * parameters; each Add method returns a string, and the values are exposed as an object array
 * through Parameters.
 */
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ISqlQueryHelper
    {
        object[] Parameters { get; }
        string AddInParameters(IEnumerable<object> inParameters);
        string AddLikeParameters(string fieldName, string search);
        string AddParameter(string query, object parameter);
    }
}
