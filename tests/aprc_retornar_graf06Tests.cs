/*
 * Tests the project-status chart procedure against one SQLite database that all tests of this
 * class share. Context loads the data stores and, when given rows, recreates ACMPROY10 from the
 * schema file, inserts the rows and puts January and February 2019 in the session. A second
 * procedure built on the same context sees the same table and session. The cases check the chart
 * HTML, how each status is counted per month and the result with no months.
 */
using GeneXus.Application;
using GeneXus.Data.NTier;
using Microsoft.Data.Sqlite;
using System;
using System.IO;
using Xunit;

namespace GeneXus.Programs.Tests
{
   // The tests of one class never run at the same time, so they may share the database.
   public class aprc_retornar_graf06Tests
   {
      /// <summary>
      /// The keys match the Sdtsdt_meses properties once "gxTpr_" is prefixed. The dates use
      /// yyyy-MM-dd because that is the only format the stub reader parses.
      /// </summary>
      private const string Months = "[{\"MesFchIni\":\"2019-01-01\",\"MesFchFin\":\"2019-01-31\",\"MesDescC\":\"Ene 2019\"},"
                                  + "{\"MesFchIni\":\"2019-02-01\",\"MesFchFin\":\"2019-02-28\",\"MesDescC\":\"Feb 2019\"}]";

      /// <summary>
      /// With null rows, neither the table nor the session is touched, and the stub session then
      /// gives "" for the months key. With rows, the drop, create and insert run as one
      /// transaction, so rows from an earlier test cannot remain.
      /// </summary>
      private static IGxContext Context( string rows )
      {
         IGxContext context = new GxContext();
         DataStoreUtil.LoadDataStores(context);
         if ( rows != null )
         {
            // The schema text is joined directly before "INSERT", so its last statement must end
            // with a semicolon.
            string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ACMPROY10.sql"));
            using SqliteCommand command = context.GetDataStore("Default").CreateCommand("BEGIN; DROP TABLE IF EXISTS ACMPROY10;\n" + schema + "INSERT INTO ACMPROY10 VALUES " + rows + "; COMMIT;");
            command.ExecuteNonQuery();
            context.GetSession().Set("ses_col_sdt_meses", Months);
         }
         return context;
      }

      private const string Rows = "('2019-01-10 00:00:00','ADM','2','A'),('2019-02-05 00:00:00','ADM','2','A'),('2019-01-15 00:00:00','ADM','7','A'),"
                                + "('2019-02-20 00:00:00','ADM','1','A'),('2019-01-12 00:00:00','SIS','2','A')";

      [Fact]
      public void ChartCountsEachStatusInEachMonth( )
      {
         IGxContext context = Context(Rows);
         new aprc_retornar_graf06(context).execute("ADM", "graf06", out string html);
         Assert.StartsWith("<div id=\"graf06\"", html);
         Assert.Contains("Highcharts.chart('graf06',", html);
         Assert.Contains("categories: ['Ene 2019','Feb 2019']", html);
         // Assert.Contains matches this whole text, so the series order and spacing must be exact.
         // Status 2 has one ADM row by the end of January and two by the end of February, which
         // gives [1,2]. Status 7, dated only in January, gives [1,0]. The SIS row adds nothing for
         // ADM.
         Assert.Contains("series: [{name: 'En evaluación',data: [1,2]},{name: 'Anulado',data: [0,0]},{name: 'Finalizado',data: [1,0]},"
                       + "{name: 'Solicitado',data: [0,1]},{name: 'Aprobado',data: [0,0]},{name: 'En pruebas',data: [0,0]},"
                       + "{name: 'Observado',data: [0,0]},{name: 'Rechazado',data: [0,0]},{name: 'En producción',data: [0,0]},"
                       + "{name: 'En ejecución',data: [0,0]},{name: 'Suspendido',data: [0,0]}]", html);
         // A second instance on the same context must return the same HTML from executeUdp.
         Assert.Equal(html, new aprc_retornar_graf06(context).executeUdp("ADM", "graf06"));
      }

      [Fact]
      public void NoMonthsInTheSessionGiveNoChart( )
      {
         Assert.Equal("", new aprc_retornar_graf06(Context(null)).executeUdp("ADM", "graf06"));
      }

      [Fact]
      public void SubmitReturnsAtOnceWithThisInstancesValue( )
      {
         // When executeSubmit returns, the out value is expected to be null rather than the HTML.
         new aprc_retornar_graf06(Context(Rows)).executeSubmit("ADM", "graf06", out string html);
         Assert.Null(html);
      }

      [Fact]
      public void CursorCountsOnlyTheRowsItsRulesTake( )
      {
         IGxContext context = Context("('2019-01-10 00:00:00','ADM','3','A'),('2019-01-10 00:00:00','ADM','9','A'),('2019-01-10 00:00:00','ADM','7','A'),"
                                    + "('2018-11-30 00:00:00','ADM','4','A'),('2018-12-01 00:00:00','ADM','4','A'),"
                                    + "('2019-03-01 00:00:00','ADM','5','A'),('2019-02-01 00:00:00','ADM','5','A'),"
                                    + "('2019-01-10 00:00:00','ADM','6','I'),('2019-01-10 00:00:00','ADM','6','A'),"
                                    + "('2019-01-10 00:00:00','SIS','8','A'),('2019-01-10 00:00:00','OTR','1','A'),('2019-01-10 00:00:00','TI','1','A')");
         string html = new aprc_retornar_graf06(context).executeUdp("ADM", "graf06");
         Assert.Contains("{name: 'Observado',data: [1,1]}", html);
         Assert.Contains("{name: 'Anulado',data: [1,0]}", html);
         Assert.Contains("{name: 'Finalizado',data: [1,0]}", html);
         // Of the two status 4 rows, the one dated 2018-11-30 is expected not to count and the one
         // dated 2018-12-01 to count in both months. The status 5 row dated 2019-02-01 counts in
         // February only, the row dated 2019-03-01 counts nowhere, and the status 6 row flagged
         // 'I' is left out.
         Assert.Contains("{name: 'Aprobado',data: [1,1]}", html);
         Assert.Contains("{name: 'En ejecución',data: [0,1]}", html);
         Assert.Contains("{name: 'En pruebas',data: [1,1]}", html);
         Assert.Contains("{name: 'Suspendido',data: [0,0]}", html);
         // The status 8 row belongs to SIS, so it counts only when SIS is asked for, in both
         // months.
         Assert.Contains("{name: 'Suspendido',data: [1,1]}", new aprc_retornar_graf06(context).executeUdp("SIS", "graf06"));
         Assert.Contains("{name: 'Solicitado',data: [0,0]}", new aprc_retornar_graf06(context).executeUdp("OTR", "graf06"));
         Assert.Contains("{name: 'Solicitado',data: [0,0]}", new aprc_retornar_graf06(context).executeUdp("TI", "graf06"));
      }
   }
}
