/*
 * Builds pieces of SQL text while collecting the values to bind. The text holds numbered
 * placeholders ?1, ?2 and so on, in the same order as the Parameters array. Use one instance per
 * query, because numbering continues across every Add call on it.
 */
using CyveRo.Mobile.Core.Interfaces;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CyveRo.Mobile.Core.DL
{
    public class SqlQueryHelper : ISqlQueryHelper
    {
        public object[] Parameters
        {
            get => parameters.ToArray();
        }

        private List<object> parameters = new List<object>();

        public string AddParameter(string query, object parameter)
        {
            this.parameters.Add(parameter);
            // The number is the count after adding, so it starts at 1. The third value added gives
            // "?3", which replaces {0} in query.
            var parameterReference = string.Format(CultureInfo.CurrentCulture, "?{0}", parameters.Count);
            return string.Format(CultureInfo.CurrentCulture, query, parameterReference);
        }

        public string AddInParameters(IEnumerable<object> inParameters)
        {
            var p = new List<string>();
            foreach (var item in inParameters)
            {
                p.Add(this.AddParameter("{0}", item));
            }

            var pp = string.Join(", ", p);

            // Two items added after one earlier value give " (?2, ?3) ". Empty input gives " () ".
            return string.Format(CultureInfo.CurrentCulture, " ({0}) ", pp);
        }

        public string AddLikeParameters(string fieldName, string search)
        {   
            // Existing % and _ are escaped with ^ so they match literally. For example, "5_a"
            // becomes the bound value "%5^_a%", which is matched case-insensitively anywhere in
            // the field.
            var pesquisa = search.Replace("%", "^%");
            pesquisa = pesquisa.Replace("_", "^_");
            
            var querypart = string.Format(CultureInfo.CurrentCulture, " upper({0}) like upper({1}) escape '^'", fieldName, this.AddParameter("{0}", "%" + pesquisa + "%"));
            
            return querypart;
        }
    }


}
