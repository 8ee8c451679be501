/*
 * Fixed labels for disk layout categories, each a static read-only property that returns a string
 * literal.
 */
namespace DataONTAP.SystemSetup.MVVM.Control
{
   public class DiskLayoutsConstants
   {
      public static string Root { get { return "Root"; } }
      public static string Spare { get { return "Spare"; } }
      public static string Parity { get { return "Parity"; } }
      public static string Data { get { return "Data"; } }
      public static string Ssd { get { return "SSD"; } }
   }
}
