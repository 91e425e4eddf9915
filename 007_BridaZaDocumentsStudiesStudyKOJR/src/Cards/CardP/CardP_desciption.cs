/*
 * Exposes one DataRowView through six string column properties, plus six separate reset strings
 * kept in private fields. The column properties read and write the row directly and raise no
 * change notification. The reset properties never touch the row and notify through Prism's
 * SetProperty only when the value differs.
 */
using Prism.Mvvm;
using System.Data;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.CardP
{
  internal class CardP_desciption : BindableBase
  {
    readonly DataRowView dataRow;

    public bool HasFillData;

    public string swr
    {
      // The "as string" cast returns null when the cell holds DBNull or a value that is not a
      // string.
      get { return dataRow["swr"] as string; }
      set { dataRow["swr"] = value; }
    }
    public string spr
    {
      get { return dataRow["spr"] as string; }
      set { dataRow["spr"] = value; }
    }
    public string sorlf
    {
      get { return dataRow["sorlf"] as string; }
      set { dataRow["sorlf"] = value; }
    }
    public string sorsf
    {
      get { return dataRow["sorsf"] as string; }
      set { dataRow["sorsf"] = value; }
    }
    public string wn1
    {
      get { return dataRow["wn1"] as string; }
      set { dataRow["wn1"] = value; }
    }
    public string wn2
    {
      get { return dataRow["wn2"] as string; }
      set { dataRow["wn2"] = value; }
    }

    private string resetswr;
    private string resetspr;
    private string resetsorlf;
    private string resetsorsf;
    private string resetwn1;
    private string resetwn2;

    public string swrReset
    {
      get => resetswr;
      // SetProperty raises PropertyChanged only if the new value differs from the stored one.
      set => SetProperty(ref resetswr, value);
    }
    public string sprReset
    {
      get => resetspr;
      set => SetProperty(ref resetspr, value);
    }
    public string sorlfReset
    {
      get => resetsorlf;
      set => SetProperty(ref resetsorlf, value);
    }
    public string sorsfReset
    {
      get => resetsorsf;
      set => SetProperty(ref resetsorsf, value);
    }
    public string wn1Reset
    {
      get => resetwn1;
      set => SetProperty(ref resetwn1, value);
    }
    public string wn2Reset
    {
      get => resetwn2;
      set => SetProperty(ref resetwn2, value);
    }

    public CardP_desciption(DataRowView row)
    {
      // The row is stored as given, so with a null row every column property throws when used.
      dataRow = row;
    }
  }
}
