/*
 * Maps a project status code, one of the characters "1" to "9", "A" or "B", to its Spanish display
 * name.
 */
using GeneXus.Application;
using System.Collections.Generic;

namespace GeneXus.Programs
{
   public class gxdomainestadoproyecto
   {
      private static Dictionary<string, string> domain = new Dictionary<string, string> {
         {"1", "Solicitado"},
         {"2", "En evaluación"},
         {"3", "Observado"},
         {"4", "Aprobado"},
         {"5", "En ejecución"},
         {"6", "En pruebas"},
         {"7", "Finalizado"},
         {"8", "Suspendido"},
         {"9", "Anulado"},
         {"A", "Rechazado"},
         {"B", "En producción"}
      };

      public static string getDescription( IGxContext context ,
                                           string key )
      {
         // An unknown key gives an empty string, and so does a padded one such as "1 ". A null key
         // makes TryGetValue throw ArgumentNullException.
         return domain.TryGetValue(key, out string description) ? description : "";
      }
   }
}
