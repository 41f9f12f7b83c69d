using System;
using System.Linq;
using System.Reflection;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    /// <summary>
    /// Async Work Factory Service
    /// </summary>
    /// <seealso cref="CyveRo.Mobile.Core.Interfaces.IAsyncWorkFactoryService" />
    public class AsyncWorkFactoryService : IAsyncWorkFactoryService
    {

		/// <summary>
		/// Gets the asynchronous work.
		/// </summary>
		/// <param name="syncType">Type of the synchronize.</param>
		/// <param name="objectId">The object identifier.</param>
		/// <param name="callerName">Name of the caller.</param>
		/// <returns></returns>
        public IAsyncWork GetAsyncWork(AsyncWorkType syncType, string objectId, string callerName)
        {

            // Picks the first top-level type in this namespace whose name contains the enum name,
            // so the type name must hold the enum value; a value matching no type makes First
            // throw.
            var type = Assembly.GetExecutingAssembly().GetTypes()
            .First(t => t.ReflectedType == null && t.Namespace != null
            && t.Namespace.Equals("CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork") && t.Name.Contains(syncType.ToString()));


            // Built through the IoC container so constructor dependencies are resolved.
            var work = (IAsyncWork)Mvx.IoCProvider.IoCConstruct(type);

            work.ObjectId = objectId;
            work.CallerName = callerName;

            return work;
        }
    }
}
