using DalbeBex.Common;
using DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints;
using Newtonsoft.Json.Linq;

namespace DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints
{
    /// <summary>
    /// Ma na celu przetworzenie informacji o punkcie docelowym z Poczty Polskiej danych
    /// przekzanych z interfejsu porównywarki.
    /// 
    /// W porównywarkach trudno jest zamapować dane z panelu Poczty Polskiej o odbiorze w punktach,
    /// dlatego potrzebujemy się wysilić i przetworzyć surowe dane do formatu wymienianego z sub-api.
    /// </summary>
    internal class Pocztex : IPickupPoint
    {
        /// <summary>
        /// ID punktu odbioru przesyłki.
        /// </summary>
        public string PointId { get; set; } = null!;

        public string SubiektPrefix
        {
            get => "ID:";
          
        }

        /// <summary>
        /// Ładuj JSON.
        /// </summary>
        public bool LoadFromJson(JObject json)
        {
            try
            {
                // A missing "pni" leaves PointId null but still returns true.
                PointId = json["pni"]?.ToString()!;
            }
            catch
            {
                return false;
            }
        
            return true;
        }


        /// <summary>
        /// Ładuj JSON jako tekst.
        /// </summary>
        public bool LoadFromJson(string json)
        {
            try
            {
                // Returns false when the text is not a JSON object.
                return LoadFromJson(JObject.Parse(json));
            }
            catch
            {
                return false;
            }
        }
    }
}
