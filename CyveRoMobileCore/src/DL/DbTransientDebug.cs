/*
 * Disposable type that takes a SQLite connection, but its constructor and Dispose have empty
 * bodies, so creating or disposing it has no effect.
 */
using System;
using SQLite;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.DL
{
    public class DbTransientDebug : IDisposable
    {
        SQLiteConnection connection;
        bool activeTrace = false;

        public DbTransientDebug(SQLiteConnection sQLiteConnection)
        {
        }


        public void Dispose()
        {
        }
        
    }
}
