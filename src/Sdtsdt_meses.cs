/*
 * Holds one month's start date, end date and caption. The JSON reader finds these gxTpr_
 * properties by key, ignoring case, and builds each item through the IGxContext constructor.
 */
using GeneXus.Application;
using System;

namespace GeneXus.Programs
{
   public class Sdtsdt_meses
   {
      public Sdtsdt_meses( IGxContext context )
      {
      }

      public DateTime gxTpr_Mesfchini { get; set; }

      public DateTime gxTpr_Mesfchfin { get; set; }

      public string gxTpr_Mesdescc { get; set; } = "";
   }
}
