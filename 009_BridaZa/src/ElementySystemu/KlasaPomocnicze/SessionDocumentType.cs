/*
 * Lists five session document kinds, numbered 0 to 4 in declaration order.
 */
namespace BridaZa.ElementySystemu.KlasaPomocnicze
{
   public enum SessionDocumentType
   {
      Badanie,
      Pacjenci,
      Settings,
      Uzytkownicy,
      HasPlanTerapii
   }
}
