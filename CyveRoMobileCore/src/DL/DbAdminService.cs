/*
 * Administrative operations on the app's SQLite database, built on CyveRoMobileDatabase, which
 * supplies Database, locker and the StartTransaction, Commit and RollBack helpers. Synchronous
 * methods do the work, and each Async variant runs its synchronous method on a thread-pool task.
 * ExecuteNonQuery joins any transaction that is already open instead of starting its own, so it
 * can run inside RunInTransaction or a StartTransaction block.
 */
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace CyveRo.Mobile.Core.DL
{
    public class DbAdminService : CyveRoMobileDatabase, IDbAdminService
    {

        private IMvxLog mvxLog;

        public DbAdminService(IGMSqliteFactory fact, IAppGMPath dbPath, IMvxLogProvider mvxLogProvider, ICultureAndGlobalizationService cultureAndGlobalizationService, ISqlQueryHelperFactory sqlQueryHelperFactory)
            : base (fact,  dbPath,  mvxLogProvider,  cultureAndGlobalizationService,  sqlQueryHelperFactory)
        {
           
            mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
        }

        public void DropAllTables()
        {
            Database.BeginTransaction();
            try
            {
            string query = @"
                select tbl_name from sqlite_master
                where type = 'table' and tbl_name not like 'sqlite_%'
                order by tbl_name " ;

            // Table names come from sqlite_master, skipping SQLite's internal sqlite_ tables.
            var tableList = Database.QueryScalars<string>(query);
            foreach (var tableName in tableList)
                Database.Execute($"drop table \"{tableName.Replace("\"", "\"\"")}\"");
            Database.Commit();
            }
            catch
            {
                // A failure part way through undoes the drops already done, so either every table
                // is dropped or none is.
                Database.Rollback();
                throw;
            }
        }

        public async Task DropAllTablesAsync()
        {
            await Task.Run(() =>
            {
                DropAllTables();
            });
        }

        public void ExecuteNonQuery(string query, params object[] args)
        {

            lock(locker)
            {
                // Records whether this call opened the transaction; only then does it commit or
                // roll back here, leaving an outer transaction to whoever started it.
                bool autoCommit = false;

                // Se non in transazione, attivo auto commit - [AUTO COMMIT] -
                if (!Database.IsInTransaction)
                {
                    autoCommit = true;
                    Database.BeginTransaction();
                }

                    try
                    {
                        Database.Execute(query, args);

                        // Se in auto commit committo - [AUTO COMMIT] -
                        if (autoCommit) Commit();
                    }
                    catch (Exception e)
                    {
                        if (autoCommit) Database.Rollback();
                        // The error is logged and then rethrown unchanged to the caller.
                        mvxLog.Error(e, "Exception in execute query");
                        throw;
                    }
                
            }
        }

        public async Task ExecuteNonQueryAsync(string query, params object[] args)
        {
            await Task.Run(() =>
            {
                ExecuteNonQuery(query, args);
            });
        }

        public async Task<List<T>>  QueryAsync<T>(string query, params object[] args) where T: new()
        {
            return await Task.Run(() => {
                           
                // This read runs without taking locker, unlike the write paths.
                return Database.Query<T>(query, args); 
            });
        }

        public void RunInTransaction(Action action)
        {
            lock (locker) 
                Database.RunInTransaction(action);
            
        }

        public async Task RunInTransactionAsync(Func<Task> asyncAction) 
        {
            // Commit happens only after the awaited action finishes; any exception from it rolls
            // back and is rethrown, and no lock is held across the await.
            StartTransaction();
            try
            {
                await asyncAction();
                Commit();
            }
            catch
            {
                RollBack();
                throw;
            }
        }
    }
}
