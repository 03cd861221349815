// Stand-in for the web application's runtime context: the data stores loaded from the settings,
// the caller's session, date parsing and the error code. The theme is taken and not applied:
// nothing renders here.
using GeneXus.Data;
using GeneXus.Http;
using GeneXus.Utils;
using System.Collections.Generic;

namespace GeneXus.Application
{
   public interface IGxContext
   {
      LocalUtil localUtil { get; }
      short Gx_err { get; set; }
      IGxDataStore GetDataStore( string name );
      IGxSession GetSession( );
      void SetDefaultTheme( string theme );
      void SetSubmitInitialConfig( IGxContext caller );
      void CloseConnections( );
   }

   public class GxContext : IGxContext
   {
      internal Dictionary<string, IGxDataStore> dataStores = new Dictionary<string, IGxDataStore>();
      private GxWebSession session = new GxWebSession();

      public LocalUtil localUtil { get; } = new LocalUtil();

      public short Gx_err { get; set; }

      public IGxDataStore GetDataStore( string name )
      {
         return dataStores[name];
      }

      public IGxSession GetSession( )
      {
         return session;
      }

      public void SetDefaultTheme( string theme )
      {
      }

      public void SetSubmitInitialConfig( IGxContext caller )
      {
         session.values = new Dictionary<string, string>(((GxWebSession)caller.GetSession()).values);
      }

      public void CloseConnections( )
      {
         foreach ( IGxDataStore dataStore in dataStores.Values )
         {
            dataStore.Close();
         }
      }
   }
}
