/*
 * Factory behind ISqlQueryHelperFactory whose CreateHelper returns a new SqlQueryHelper on every
 * call.
 */
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.DL
{
    public class SqlQueryHelperFactory : ISqlQueryHelperFactory
    {
        public ISqlQueryHelper CreateHelper()
        {
            return new SqlQueryHelper();
        }
    }
}
