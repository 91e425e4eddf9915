/*
 * Wraps an array of dynamic objects and works with three of its slots: slot 2 as the original
 * document number, and slots 4 and 6 as objects exposing custom fields, NumerPelny, Uwagi,
 * FlagaNazwa and Zapisz. Slot 6 is the main object when it is non-null, and slot 4 is the
 * fallback. Writes, pack ID reconciliation and the license-generated marker are applied to
 * whichever of slots 4 and 6 are present. setObiektyPrzetwarzane has to be called first, because
 * every other member indexes the stored array.
 */
using System;
using System.Text;


namespace DalbeBex.Insert.GT
{

  public class SferaObiektyPrzetwarzane
  {
    /// <summary>
    /// Custom-field names; PW_PACK_ID, PW_ZGODA_GENEROWANIE and PW_CZY_WYGENEROWANO are passed to
    /// GetPoleWlasne and SetPoleWlasne below.
    /// </summary>
    public static readonly string PW_PACK_ID = "Z_dit_pack_id";
    public static readonly string PW_ZGODA_GENEROWANIE = "GenerowanieLicencjiBridaZa";
    public static readonly string PW_CZY_WYGENEROWANO = "WygenerowanoIdLic";
    public static readonly string PW_STATUS_VM = "Status VM";
    public static readonly string PW_LAST_SYNCHRO_STATUS_VM = "Z_LastSynchroStatusVM";
    public static readonly string PW_POCZTEX_POINT = "Punktodbioru_pp";

    /// <summary>
    /// Its presence in Uwagi is the marker that keeps SetCzyWygenerowanoAndUwagi_4_6 from appending
    /// identifiers a second time.
    /// </summary>
    public static string IDENTYFIKATOR_UWAGI_PREFIX = "[Identyfikatory licencji] ";

    /// <summary>
    /// Only the array reference is stored. Slot 4 or slot 6 may be null.
    /// </summary>
    private dynamic[] obiektyPrzetwarzane;
    public void setObiektyPrzetwarzane(dynamic[] obiektyPrzetwarzane)
    {
      this.obiektyPrzetwarzane = obiektyPrzetwarzane;
    }

    public dynamic GetMainObject()
    {
      // If both slots are null, this returns null, and members such as GetPoleWlasne and
      // NumerPelny then fail on dereference.
      return obiektyPrzetwarzane[6] !=null ? obiektyPrzetwarzane[6] : obiektyPrzetwarzane[4];
    }

    public dynamic GetPoleWlasne(string name) {
      return GetMainObject().GetPoleWlasne(name);
    }

    /// <summary>
    /// Unlike GetPoleWlasne, which reads only the main object, this writes to each of slots 6 and 4
    /// that is non-null.
    /// </summary>
    public void SetPoleWlasne(string name, dynamic value)
    {
      if (obiektyPrzetwarzane[6] != null) {
        obiektyPrzetwarzane[6].SetPoleWlasne(name, value);
      }
      if ( obiektyPrzetwarzane[4] != null) {
        obiektyPrzetwarzane[4].SetPoleWlasne(name, value);
      }
    }

    public string NumerOrginalny => obiektyPrzetwarzane[2];

    public string NumerPelny => GetMainObject().NumerPelny;

    /// <summary>
    /// With slot 2 "A" and both objects present, the result is "A &lt;slot 6 NumerPelny&gt;
    /// &lt;slot 4 NumerPelny&gt;". A missing object adds neither a separator nor a number.
    /// </summary>
    public string ReturnAllDocNumbers(string separator = " ")
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(obiektyPrzetwarzane[2]);
      if (obiektyPrzetwarzane[6] != null ) {
        sb.Append(separator);
        sb.Append(obiektyPrzetwarzane[6].NumerPelny);
      }
      if ( obiektyPrzetwarzane[4] != null) {
        sb.Append(separator);
        sb.Append(obiektyPrzetwarzane[4].NumerPelny);
      }
      return sb.ToString();
    }

    public bool ShouldCancelOrder()
    {
      // Only slot 4 is consulted. A non-string FlagaNazwa gives false.
      if (obiektyPrzetwarzane[4] != null && obiektyPrzetwarzane[4].FlagaNazwa is string && String.Equals((string)obiektyPrzetwarzane[4].FlagaNazwa, "anulowane", StringComparison.OrdinalIgnoreCase))
      {
        return true;
      } else {
        return false;
      }
    }

    public bool CanGenerateLicense()
    {
      dynamic zgodaWlasne = GetPoleWlasne(PW_ZGODA_GENEROWANIE);
      // Only a boxed bool true counts. Null, DBNull or any other type gives false.
      if (zgodaWlasne is bool && (bool)zgodaWlasne == true) {
        return true;
      } else {
        return false;
      }
    }

    public int GetPackID(bool synchronizePackId = true) {
      int? packIDZamowienie = null;
      int? packIDKlienta = null;

      var zamowienie = obiektyPrzetwarzane[6];
      if (zamowienie != null && !(zamowienie is DBNull) && !(zamowienie.GetPoleWlasne(PW_PACK_ID) is DBNull)) {
        packIDZamowienie = zamowienie.GetPoleWlasne(PW_PACK_ID);
      }

      var klient = obiektyPrzetwarzane[4];
      if (klient != null && !(klient is DBNull) && !(klient.GetPoleWlasne(PW_PACK_ID) is DBNull)) {
        packIDKlienta = klient.GetPoleWlasne(PW_PACK_ID);
      }


      // Zero is treated like an absent ID, so a conflict is raised only when both IDs are set,
      // non-zero and different. This throw is outside the try block, so no synchronization
      // happens.
      if (packIDZamowienie != null && packIDKlienta != null && packIDZamowienie != 0 && packIDKlienta != 0 && packIDZamowienie != packIDKlienta)
      {
        throw new Exception(String.Format("Pack ID obiektu 4 ( {0} ) i 6 ( {1} ) są różne", obiektyPrzetwarzane[4].NumerPelny, obiektyPrzetwarzane[6].NumerPelny));
      }

      try {
        // A non-zero order ID (slot 6) wins. For example, order 5 and client 0 returns 5.
        if (packIDZamowienie == null || packIDZamowienie == 0) {
          return packIDKlienta ?? 0;
        } else {
          return (int)packIDZamowienie;
        }
      } finally {
        // Runs after the return value is fixed. It copies a non-zero ID onto the side that has
        // none. In the example above, 5 is written to slot 4. Equal or both-zero IDs are left
        // alone.
        if (synchronizePackId) {
          if (obiektyPrzetwarzane[6] != null && obiektyPrzetwarzane[4] != null) {
            if (packIDZamowienie != null && packIDZamowienie != 0 && (packIDKlienta == null || packIDKlienta == 0)) {
              obiektyPrzetwarzane[4].SetPoleWlasne(PW_PACK_ID, packIDZamowienie);
            } else if (packIDKlienta != null && packIDKlienta != 0 && (packIDZamowienie == null || packIDZamowienie == 0)) {
              obiektyPrzetwarzane[6].SetPoleWlasne(PW_PACK_ID, packIDKlienta);
            }
          }
        }
      }
    }

    public bool CzyWygenerowano() {
      // Slot 4 is checked before slot 6, and true on either one is enough.
      if (obiektyPrzetwarzane[4] != null && !(obiektyPrzetwarzane[4] is DBNull) && !(obiektyPrzetwarzane[4].GetPoleWlasne(PW_CZY_WYGENEROWANO) is DBNull) && obiektyPrzetwarzane[4].GetPoleWlasne(PW_CZY_WYGENEROWANO) == true)
      {
        return true;
      }

      if (obiektyPrzetwarzane[6] != null && !(obiektyPrzetwarzane[6] is DBNull) && !(obiektyPrzetwarzane[6].GetPoleWlasne(PW_CZY_WYGENEROWANO) is DBNull) && obiektyPrzetwarzane[6].GetPoleWlasne(PW_CZY_WYGENEROWANO) == true)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Persists slot 4 and then slot 6, skipping whichever is null.
    /// </summary>
    public void Zapisz_4_6() {
      if (obiektyPrzetwarzane[4] != null) 
      {
        obiektyPrzetwarzane[4].Zapisz();
      }

      if (obiektyPrzetwarzane[6] != null) 
      {
        obiektyPrzetwarzane[6].Zapisz();
      }
    }

    /// <summary>
    /// Sets the flag on both objects each time. Identifiers are appended on a new line only when
    /// the prefix is absent, so an existing identifiers line is never replaced.
    /// </summary>
    public void SetCzyWygenerowanoAndUwagi_4_6(String identyfikatory) 
    {
      if (obiektyPrzetwarzane[4] != null) {
        obiektyPrzetwarzane[4].SetPoleWlasne(PW_CZY_WYGENEROWANO, true);
        bool toFind = !obiektyPrzetwarzane[4].Uwagi.Contains(IDENTYFIKATOR_UWAGI_PREFIX);
        if (toFind) {
          obiektyPrzetwarzane[4].Uwagi = new StringBuilder().Append(obiektyPrzetwarzane[4].Uwagi).AppendLine().Append(IDENTYFIKATOR_UWAGI_PREFIX).Append(identyfikatory).ToString();
        }
      }

      if (obiektyPrzetwarzane[6] != null) {
        obiektyPrzetwarzane[6].SetPoleWlasne(PW_CZY_WYGENEROWANO, true);
        bool toFind = !obiektyPrzetwarzane[6].Uwagi.Contains(IDENTYFIKATOR_UWAGI_PREFIX);
        if (toFind) {
          obiektyPrzetwarzane[6].Uwagi = new StringBuilder().Append(obiektyPrzetwarzane[6].Uwagi).AppendLine().Append(IDENTYFIKATOR_UWAGI_PREFIX).Append(identyfikatory).ToString();
        }
      }
    }

  }
}
