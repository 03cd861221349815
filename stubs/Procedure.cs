// Stand-in for the runtime's base class of generated procedures.
using GeneXus.Application;
using System.Globalization;
using System.Threading;

namespace GeneXus.Procedure
{
   public abstract class GXProcedure
   {
      protected IGxContext context;
      protected bool IsMain;

      public abstract void initialize( );

      public abstract void cleanup( );

      protected void exitApplication( )
      {
      }

      protected WaitCallback PropagateCulture( WaitCallback callback )
      {
         CultureInfo culture = CultureInfo.CurrentCulture;
         return state =>
         {
            CultureInfo.CurrentCulture = culture;
            callback(state);
         };
      }
   }
}
