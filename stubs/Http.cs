// Stand-in for the web session of the runtime: the values that the caller keeps by key.
using System.Collections.Generic;

namespace GeneXus.Http
{
   public interface IGxSession
   {
      string Get( string key );
      void Set( string key, string value );
   }

   public class GxWebSession : IGxSession
   {
      internal Dictionary<string, string> values = new Dictionary<string, string>();

      public string Get( string key )
      {
         return values.TryGetValue(key, out string value) ? value : "";
      }

      public void Set( string key, string value )
      {
         values[key] = value;
      }
   }
}
