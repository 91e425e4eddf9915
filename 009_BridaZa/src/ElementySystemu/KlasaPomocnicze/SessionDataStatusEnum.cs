/*
 * Numbers seven session data statuses, from Free at 0 to WrongOpen at 6.
 */
namespace BridaZa.ElementySystemu.KlasaPomocnicze
{
   public enum SessionDataStatusEnum
   {
      Free = 0,
      Deleted = 1,
      Busy = 2,
      Open = 3,
      Opened = 4,
      Broken = 5, 
      WrongOpen = 6
   }
}
