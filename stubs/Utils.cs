// Stand-in for the runtime's utilities: date parsing, collections read from JSON, string and date
// functions, and the event log.
using GeneXus.Application;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GeneXus.Utils
{
   public class LocalUtil
   {
      public DateTime CToD( string text, int picture )
      {
         if ( picture != 2 )
         {
            throw new ArgumentOutOfRangeException(nameof(picture));
         }
         return DateTime.ParseExact(text, "dd/MM/yyyy", CultureInfo.InvariantCulture);
      }
   }

   public class GxSimpleCollection<T>
   {
      private List<T> items = new List<T>();

      public int Count => items.Count;

      public void Add( T item, int index )
      {
         items.Insert(index == 0 ? items.Count : index - 1, item);
      }

      public T Item( int i )
      {
         return items[i - 1];
      }
   }

   public class GXBaseCollection<T> : GxSimpleCollection<T>
   {
      private IGxContext context;

      public GXBaseCollection( IGxContext context, string type, string nameSpace )
      {
         this.context = context;
      }

      public void FromJSonString( string json, Object messages )
      {
         JsonArray array;
         try
         {
            array = JsonNode.Parse(json) as JsonArray;
         }
         catch ( JsonException )
         {
            return;
         }
         foreach ( JsonNode node in array ?? new JsonArray() )
         {
            T item = (T)Activator.CreateInstance(typeof(T), context);
            foreach ( KeyValuePair<string, JsonNode> field in node.AsObject() )
            {
               PropertyInfo property = typeof(T).GetProperty("gxTpr_" + field.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
               string value = field.Value.ToString();
               property?.SetValue(item, property.PropertyType == typeof(DateTime) ? DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture) : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
            }
            Add(item, 0);
         }
      }
   }

   public static class StringUtil
   {
      public static string Trim( string text )
      {
         return text.Trim();
      }

      public static string Str( decimal value, int length, int decimals )
      {
         return Math.Round(value, decimals).ToString("F" + decimals, CultureInfo.InvariantCulture).PadLeft(length);
      }

      public static string StringReplace( string text, string oldValue, string newValue )
      {
         return text.Replace(oldValue, newValue);
      }

      public static int StrCmp( string a, string b )
      {
         return string.CompareOrdinal(a.TrimEnd(' '), b.TrimEnd(' '));
      }
   }

   public static class DateTimeUtil
   {
      public static DateTime Today( IGxContext context )
      {
         return DateTime.Today;
      }

      public static DateTime DateEndOfMonth( DateTime date )
      {
         return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
      }
   }

   public static class GXUtil
   {
      public static void SaveToEventLog( string source, Exception e )
      {
         // This stub only prints the source and the exception to standard error instead of writing
         // to the runtime's event log.
         Console.Error.WriteLine(source + ": " + e);
      }
   }
}
