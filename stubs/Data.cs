// Stand-in for the runtime's data layer, with SQLite in place of SQL Server: the data stores named
// in DataStores.json, and the cursors of a procedure run on the Default data store's connection.
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier.ADO;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace GeneXus.Data
{
   public interface IGxDataStore
   {
      SqliteCommand CreateCommand( string stmt );
      void Close( );
   }

   [Flags]
   public enum GxErrorMask
   {
      GX_NOMASK = 0,
      GX_MASKLOOPLOCK = 1
   }
}

namespace GeneXus.Data.NTier.ADO
{
   public class GxDataStore : IGxDataStore
   {
      private string file;
      private SqliteConnection connection;

      public GxDataStore( string file )
      {
         this.file = file;
      }

      public SqliteCommand CreateCommand( string stmt )
      {
         if ( connection == null )
         {
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file }.ToString());
            connection.Open();
         }
         SqliteCommand command = connection.CreateCommand();
         // Unlike SQL Server, which evaluates convert(DATETIME, 'yyyymmdd', 112) itself, SQLite
         // has no such function, so this stub rewrites it as date text. For example,
         // convert(DATETIME, '20190131', 112) becomes '2019-01-31 00:00:00', which compares as
         // text against the dates the tests store.
         command.CommandText = Regex.Replace(stmt, @"convert\(\s*DATETIME\s*,\s*'(\d{4})(\d{2})(\d{2})'\s*,\s*112\s*\)", "'$1-$2-$3 00:00:00'", RegexOptions.IgnoreCase);
         return command;
      }

      public void Close( )
      {
         connection?.Dispose();
         connection = null;
      }
   }
}

namespace GeneXus.Data.NTier
{
   public static class DataStoreUtil
   {
      public static void LoadDataStores( IGxContext context )
      {
         string settings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DataStores.json"));
         foreach ( KeyValuePair<string, string> dataStore in JsonSerializer.Deserialize<Dictionary<string, string>>(settings) )
         {
            ((GxContext)context).dataStores[dataStore.Key] = new GxDataStore(dataStore.Value);
         }
      }
   }

   public enum GxCacheFrequency
   {
      OFF
   }

   public interface IFieldGetter
   {
      long getLong( int i );
   }

   public interface IFieldSetter
   {
      void SetParameter( int i, DateTime value );
      void SetParameter( int i, string value );
   }

   public interface IDataStoreHelper
   {
      ICursor[] getCursors( );
      void getResults( int cursor, IFieldGetter rslt, Object[] buf );
      void setParameters( int cursor, IFieldSetter stmt, Object[] parms );
   }

   public abstract class DataStoreHelperBase
   {
   }

   public interface IDataStoreProvider
   {
      void execute( int cursor, Object[] parms );
      void close( int cursor );
   }

   public class DataStoreProvider : IDataStoreProvider
   {
      private IGxDataStore dataStore;
      private IDataStoreHelper helper;
      private Object[][] buffers;
      private ICursor[] cursors;

      public DataStoreProvider( IGxContext context, IDataStoreHelper helper, Object[][] buffers )
      {
         dataStore = context.GetDataStore("Default");
         this.helper = helper;
         this.buffers = buffers;
         cursors = helper.getCursors();
      }

      public void execute( int cursor, Object[] parms )
      {
         cursors[cursor].execute(dataStore, helper, cursor, parms, buffers[cursor]);
      }

      public void close( int cursor )
      {
         cursors[cursor].close();
      }
   }

   public class CursorDef
   {
      internal string stmt;
      internal Object[] parmBinds;

      public CursorDef( string name, string stmt, bool hasNested, GxErrorMask errMask, bool hold, IDataStoreHelper parent, Object[] parmBinds, int fetchSize, GxCacheFrequency cacheFrequency, bool isForFirst, bool blobFiles )
      {
         this.stmt = stmt;
         this.parmBinds = parmBinds;
      }
   }

   public interface ICursor
   {
      void execute( IGxDataStore dataStore, IDataStoreHelper helper, int cursor, Object[] parms, Object[] buf );
      void close( );
   }

   public class Cursor : ICursor, IFieldGetter, IFieldSetter
   {
      private CursorDef def;
      private SqliteCommand command;
      private SqliteDataReader reader;

      public Cursor( CursorDef def )
      {
         this.def = def;
      }

      public void execute( IGxDataStore dataStore, IDataStoreHelper helper, int cursor, Object[] parms, Object[] buf )
      {
         close();
         command = dataStore.CreateCommand(def.stmt);
         helper.setParameters(cursor, this, parms);
         reader = command.ExecuteReader();
         if ( reader.Read() )
         {
            helper.getResults(cursor, this, buf);
         }
      }

      public void close( )
      {
         reader?.Dispose();
         command?.Dispose();
         reader = null;
         command = null;
      }

      public long getLong( int i )
      {
         return reader.GetInt64(i - 1);
      }

      public void SetParameter( int i, DateTime value )
      {
         Bind(i, value);
      }

      public void SetParameter( int i, string value )
      {
         Bind(i, value);
      }

      private void Bind( int i, Object value )
      {
         command.Parameters.AddWithValue((string)((Object[])def.parmBinds[i - 1])[0], value);
      }
   }

   public class ForEachCursor : Cursor
   {
      public ForEachCursor( CursorDef def ) : base(def)
      {
      }
   }
}
