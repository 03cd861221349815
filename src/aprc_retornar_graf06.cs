/*
 * Builds an HTML fragment that draws a Highcharts stacked column chart of project counts per
 * project state and per month. The months come from a JSON collection read from the web session.
 * The states come from a fixed list of codes, and each code is paired with a chart color. For each
 * state and each month, cursor P005O2 in aprc_retornar_graf06__default runs a COUNT query:
 * setParameters binds the values in order, and getResults copies the count into P005O2_AV11total.
 * Month labels are collected only during the first state's pass, and the HTML stays empty when
 * there are no months.
 */
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Http;
using GeneXus.Procedure;
using GeneXus.Utils;
using System;
using System.Data;
using System.Threading;

namespace GeneXus.Programs
{
   public class aprc_retornar_graf06 : GXProcedure
   {
      /// <summary>
      /// Standalone entry: creates its own context and loads the data stores, and IsMain makes
      /// cleanup close the connections when it finishes.
      /// </summary>
      public aprc_retornar_graf06( )
      {
         context = new Application.GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         dsAFPrivado = context.GetDataStore( "AFPrivado");
         dsDefault = context.GetDataStore( "Default");

         IsMain = true;

         context.SetDefaultTheme("TemaAdminLTE");
      }

      /// <summary>
      /// Runs inside a caller's context, and IsMain false leaves that caller's connections open on
      /// cleanup.
      /// </summary>
      public aprc_retornar_graf06( IGxContext context )
      {
         this.context = context;
         IsMain = false;

         dsAFPrivado = context.GetDataStore( "AFPrivado");
         dsDefault = context.GetDataStore( "Default");
      }

      public void release( )
      {
      }

      /// <summary>
      /// initialize must run before executePrivate, because it creates the collections, the cursor
      /// provider and today's date that the chart loop uses.
      /// </summary>
      public void execute( string aP0_TipoAreaGraf ,
                           string aP1_GrafNom ,
                           out string aP2_html )
      {
         this.AV25TipoAreaGraf = aP0_TipoAreaGraf;
         this.AV26GrafNom = aP1_GrafNom;
         this.AV10html = "" ;
         initialize();
         executePrivate();
         aP2_html=this.AV10html;
      }

      /// <summary>
      /// Same work as execute, but the HTML is returned as the function result.
      /// </summary>
      public string executeUdp( string aP0_TipoAreaGraf ,
                                string aP1_GrafNom )
      {
         execute(aP0_TipoAreaGraf, aP1_GrafNom, out aP2_html);
         return AV10html ;
      }

      /// <summary>
      /// Copies the inputs into a fresh instance, gives it the caller's submit configuration, and
      /// queues its executePrivate on a thread-pool thread.
      /// </summary>
      public void executeSubmit( string aP0_TipoAreaGraf ,
                                 string aP1_GrafNom ,
                                 out string aP2_html )
      {
         aprc_retornar_graf06 objaprc_retornar_graf06;
         objaprc_retornar_graf06 = new aprc_retornar_graf06();
         objaprc_retornar_graf06.AV25TipoAreaGraf = aP0_TipoAreaGraf;
         objaprc_retornar_graf06.AV26GrafNom = aP1_GrafNom;
         objaprc_retornar_graf06.AV10html = "" ;
         objaprc_retornar_graf06.context.SetSubmitInitialConfig(context);
         objaprc_retornar_graf06.initialize();
         System.Threading.ThreadPool.QueueUserWorkItem( PropagateCulture(new WaitCallback(executePrivateCatch)),objaprc_retornar_graf06);
         aP2_html=this.AV10html;
      }

      /// <summary>
      /// Thread-pool wrapper that logs any exception to the event log under "Design" and then
      /// rethrows it.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((aprc_retornar_graf06)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog( "Design", e);
            throw e ;
         }
      }

      private void executePrivate( )
      {
         AV10html = "" ;
         AV9FechaDesde = context.localUtil.CToD( "01/12/2018", 2);
         AV21FechaLimite = GeneXus.Utils.DateTimeUtil.DateEndOfMonth( Gx_date) ;
         AV14categories = "" ;
         AV15Marca = 0;
         AV19series = "" ;
         // Codes and colors are appended in the same order, so the Nth series built below gets the
         // Nth color from Highcharts' colors array.
         AV22Col_ProyEstado.Add("2", 0);
         AV24Color = "'#3470c2'" ;
         AV22Col_ProyEstado.Add("9", 0);
         AV24Color = AV24Color + ",'#000000'" ;
         AV22Col_ProyEstado.Add("7", 0);
         AV24Color = AV24Color + ",'#229954'" ;
         AV22Col_ProyEstado.Add("1", 0);
         AV24Color = AV24Color + ",'#81ccce'" ;
         AV22Col_ProyEstado.Add("4", 0);
         AV24Color = AV24Color + ",'#f1c40f'" ;
         AV22Col_ProyEstado.Add("6", 0);
         AV24Color = AV24Color + ",'#a569bd'" ;
         AV22Col_ProyEstado.Add("3", 0);
         AV24Color = AV24Color + ",'#c13131'" ;
         AV22Col_ProyEstado.Add("A", 0);
         AV24Color = AV24Color + ",'#d62f39'" ;
         AV22Col_ProyEstado.Add("B", 0);
         AV24Color = AV24Color + ",'#B4D412'" ;
         AV22Col_ProyEstado.Add("5", 0);
         AV24Color = AV24Color + ",'#eb984e'" ;
         AV22Col_ProyEstado.Add("8", 0);
         AV24Color = AV24Color + ",'#888888'" ;
         // Months come from the session; when that value holds no entries the collection stays
         // empty, no categories are built and the HTML stays empty.
         AV30col_sdt_meses.FromJSonString(AV27WebSession.Get("ses_col_sdt_meses"), null);
         // A leading "|" sentinel lets every entry be prefixed with ",": "|" + ",a" + ",b" becomes
         // "|,a,b", and removing "|," gives "a,b"; with no entries "|" is removed and the result
         // is empty.
         AV19series = "|" ;
         AV35ProyEstadoIdx = 1;
         while ( AV35ProyEstadoIdx <= AV22Col_ProyEstado.Count )
         {
            AV23ProyEstado = AV22Col_ProyEstado.Item(AV35ProyEstadoIdx);
            AV17name = gxdomainestadoproyecto.getDescription(context,AV23ProyEstado);
            AV18data = "|" ;
            AV36MesIdx = 1;
            // Inner loop over the months, producing one count per month for the current state.
            while ( AV36MesIdx <= AV30col_sdt_meses.Count )
            {
               AV31sdt_meses = AV30col_sdt_meses.Item(AV36MesIdx);
               // Reset before each query because the cursor's single COUNT row is added to it.
               AV11total = 0;
               /* Using cursor P005O2 */
               pr_default.execute(0, new Object[] {AV9FechaDesde, AV31sdt_meses.gxTpr_Mesfchfin, AV31sdt_meses.gxTpr_Mesfchini, AV23ProyEstado, AV25TipoAreaGraf});
               AV11total = AV11total+P005O2_AV11total[0];
               pr_default.close(0);
               // Str pads the number to width 10, and Trim strips that padding, so a count of 12
               // becomes "12".
               AV18data = AV18data + "," + StringUtil.Trim( StringUtil.Str( AV11total, 10, 0));
               // AV15Marca is 0 only during the first state's pass, so month labels are added once
               // rather than once per state.
               if ( AV15Marca == 0 )
               {
                  if ( StringUtil.StrCmp(AV14categories, "") != 0 )
                  {
                     AV14categories = AV14categories + ",";
                  }
                  AV14categories = AV14categories + "'" + AV31sdt_meses.gxTpr_Mesdescc + "'";
               }
               AV36MesIdx = AV36MesIdx+1;
            }
            AV15Marca = 1;
            // Same sentinel cleanup as for the series, applied to this state's comma-separated
            // counts.
            AV18data = StringUtil.StringReplace( AV18data, "|,", "");
            AV18data = StringUtil.StringReplace( AV18data, "|", "");
            // Adds one series object with the state's description as name and its monthly counts
            // as data.
            AV19series = AV19series + ",{name: '" + AV17name + "',data: [" + AV18data + "]}";
            AV35ProyEstadoIdx = AV35ProyEstadoIdx+1;
         }
         AV19series = StringUtil.StringReplace( AV19series, "|,", "");
         AV19series = StringUtil.StringReplace( AV19series, "|", "");
         // Categories are non-empty exactly when at least one month was read.
         if ( StringUtil.StrCmp(AV14categories, "") != 0 )
         {
            // AV26GrafNom is both the div id and the chart target, so the two stay in step.
            AV10html = "<div id=\"" + AV26GrafNom + "\" style=\"min-width: 310px; height: 400px; margin: 0 auto\"></div><script>Highcharts.setOptions({    colors: [" + AV24Color + "]});Highcharts.chart('" + AV26GrafNom + "', {    chart: {        type: 'column'    },    title: {        text: ''    },    xAxis: {        categories: [" + AV14categories + "]    },    yAxis: {        min: 0,        title: {            text: 'Nro de proyectos'        },        stackLabels: {            enabled: true,            style: {                color: (                     Highcharts.defaultOptions.title.style &&                    Highcharts.defaultOptions.title.style.color                ) || 'gray'            }        }    },    legend: {        backgroundColor:            Highcharts.defaultOptions.legend.backgroundColor || 'white',        borderColor: '#CCC',        borderWidth: 0,        shadow: false    },    tooltip: {        headerFormat: '<b>{point.x}</b><br/>',        pointFormat: '{series.name}: {point.y}<br/>Total: {point.stackTotal}'    },    plotOptions: {        column: {            stacking: 'normal',            dataLabels: {                enabled: true            }        }    },    series: [" + AV19series + "]});</script>";
         }
         // Cleanup runs here, so the submit path also closes cursors and exits.
         cleanup();
      }

      public override void cleanup( )
      {
         CloseOpenCursors();
         // Only an instance built with its own context closes connections.
         if ( IsMain )
         {
            context.CloseConnections();
         }
         exitApplication();
      }

      protected void CloseOpenCursors( )
      {
      }

      public override void initialize( )
      {
         AV9FechaDesde = DateTime.MinValue;
         AV21FechaLimite = DateTime.MinValue;
         Gx_date = DateTime.MinValue;
         AV14categories = "";
         AV19series = "";
         AV22Col_ProyEstado = new GxSimpleCollection<string>();
         AV24Color = "";
         // Empty month collection, filled from the session in executePrivate.
         AV30col_sdt_meses = new GXBaseCollection<Sdtsdt_meses>( context, "sdt_meses", "Intranetu8");
         AV27WebSession = context.GetSession();
         AV23ProyEstado = "";
         AV17name = "";
         AV18data = "";
         AV31sdt_meses = new Sdtsdt_meses(context);
         P005O2_AV11total = new long[1] ;
         // The provider is given the helper class and one buffer per cursor; cursor 0's buffer is
         // P005O2_AV11total, which getResults fills.
         pr_default = new DataStoreProvider(context, new aprc_retornar_graf06__default(),
            new Object[][] {
                new Object[] {
               P005O2_AV11total
               }
            }
         );
         /* GeneXus formulas. */
         Gx_date = DateTimeUtil.Today( context);
         // Clears the error code before execution starts.
         context.Gx_err = 0;
      }

      private short AV15Marca ;
      private int AV35ProyEstadoIdx ;
      private int AV36MesIdx ;
      private long AV11total ;
      private DateTime AV9FechaDesde ;
      private DateTime AV21FechaLimite ;
      private DateTime Gx_date ;
      private string AV10html ;
      private string AV25TipoAreaGraf ;
      private string AV26GrafNom ;
      private string AV14categories ;
      private string AV19series ;
      private string AV24Color ;
      private string AV23ProyEstado ;
      private string AV17name ;
      private string AV18data ;
      private GxSimpleCollection<string> AV22Col_ProyEstado ;
      private GXBaseCollection<Sdtsdt_meses> AV30col_sdt_meses ;
      private IGxSession AV27WebSession ;
      private IGxDataStore dsAFPrivado ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private long[] P005O2_AV11total ;
      private Sdtsdt_meses AV31sdt_meses ;
      private string aP2_html ;
   }

   /// <summary>
   /// Defines and binds the single count cursor used by aprc_retornar_graf06.
   /// </summary>
   public class aprc_retornar_graf06__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         };
      }

      /// <summary>
      /// Static, so the cursor definitions are built once and shared by every instance.
      /// </summary>
      private static CursorDef[] def;

      private void cursorDefinitions( )
      {
         // Builds the definitions lazily, on the first call only.
         if ( def == null )
         {
            Object[] prmP005O2;
            prmP005O2 = new Object[] {
            new Object[] {"@AV9FechaDesde",SqlDbType.DateTime,8,0} ,
            new Object[] {"@AV31sdt_meses__Mesfchfin",SqlDbType.DateTime,8,0} ,
            new Object[] {"@AV31sdt_meses__Mesfchini",SqlDbType.DateTime,8,0} ,
            new Object[] {"@AV23ProyEstado",SqlDbType.NVarChar,1,0} ,
            new Object[] {"@AV25TipoAreaGraf",SqlDbType.NVarChar,40,0}
            };
            // Counts active projects of one state and area type whose request date lies between
            // the start date and the month end, excluding area types 'OTR' and 'TI' and the empty
            // date value. A project requested before the month start counts only if its state is
            // neither '9' nor '7', so for those two states each month counts only projects
            // requested within that month, while other states accumulate from the start date.
            def= new CursorDef[] {
                new CursorDef("P005O2", "SELECT COUNT(*) FROM [ACMPROY10] WHERE (Not [ProyFchSol] IS NULL) AND (Not ([ProyFchSol] = convert( DATETIME, '17530101', 112 ))) AND ([ProyFchSol] >= @AV9FechaDesde) AND ([ProyFchSol] <= @AV31sdt_meses__Mesfchfin) AND ([ProyTipoAreaGraf] <> 'OTR' and [ProyTipoAreaGraf] <> 'TI') AND (( ( [ProyEstado] <> '9' and [ProyEstado] <> '7' and [ProyFchSol] < @AV31sdt_meses__Mesfchini) or [ProyFchSol] >= @AV31sdt_meses__Mesfchini)) AND ([ProyEstReg] = 'A') AND ([ProyEstado] = @AV23ProyEstado) AND ([ProyTipoAreaGraf] = @AV25TipoAreaGraf) ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP005O2, 1,GxCacheFrequency.OFF ,true,false )
             };
         }
      }

      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               // The count is the first and only column, written into the long buffer at index 0.
               case 0 :
                  ((long[]) buf[0])[0] = rslt.getLong(1) ;
                  return;
         }
      }

      public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
      {
         switch ( cursor )
         {
               case 0 :
                  // Positions 1 to 5 follow the object array passed by executePrivate: start date,
                  // month end, month start, state, area type.
                  stmt.SetParameter(1, (DateTime)parms[0]);
                  stmt.SetParameter(2, (DateTime)parms[1]);
                  stmt.SetParameter(3, (DateTime)parms[2]);
                  stmt.SetParameter(4, (string)parms[3]);
                  stmt.SetParameter(5, (string)parms[4]);
                  return;
         }
      }
   }

}
