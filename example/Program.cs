/*
 * Runs the chart procedure once. It reads the months JSON from the file named by args[2] into the
 * session key the tests also use, passes args[0] and args[1] to execute, and prints the HTML it
 * returns.
 */
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Programs;
using System;
using System.IO;

IGxContext context = new GxContext();
DataStoreUtil.LoadDataStores(context);
context.GetSession().Set("ses_col_sdt_meses", File.ReadAllText(args[2]));
new aprc_retornar_graf06(context).execute(args[0], args[1], out string html);
Console.WriteLine(html);
