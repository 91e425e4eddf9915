/*
 * Builds display rows for a result card. KartaP_ResultAge holds an age label and a list of column
 * captions, and it can hold KartaP_ResultSphere entries, each pairing a type string with a Level.
 * The Level constructor fills the captions once, using either descending numbers or three fixed
 * codes depending on the parent Sphere's ShowScore flag.
 */
using KDocuments.BridaZa.Schema.DocumentElements;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;


namespace BridaZa.DataGov.General.Sekcje.Study.KartaP
{
    public class KartaP_ResultAge : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Age { get; set; }
        public ObservableCollection<string> Points { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<KartaP_ResultSphere> Spheres { get; private set; } = new ObservableCollection<KartaP_ResultSphere>();

        public IStudy Badanie { get; set; }

        /// <summary>
        /// Points stays empty when the level has no parent. With ShowScore true and
        /// level.Tests.Count of 3, Points becomes "3", "2", "1", and a count of 0 adds nothing.
        /// </summary>
        public KartaP_ResultAge(Level level)
        {
            Age = level.Age;
            if (level.Parent != null)
            {
                bool showscore = level.FindParent<Sphere>().ShowScore;
                if (showscore)
                {
                    for (int i = level.Tests.Count; i>0; i--)
                    {
                        Points.Add(i.ToString());
                    }
                }
                else
                {
                    // Without scores, the captions are these three static codes in this fixed
                    // order.
                    Points.Add(WYNIK_WYSOKI);
                    Points.Add(WYNIK_PRAWIDŁOWY);
                    Points.Add(WYNIK_NISKI);
                }
            }
        }
        /// <summary>
        /// Only sets the label from AgeCodeName, so Points and Spheres stay empty.
        /// </summary>
        public KartaP_ResultAge(Age age)
        {
            Age = age.AgeCodeName;
        }
        /// <summary>
        /// These are read when the Level constructor runs, so a new value assigned here affects
        /// only instances built afterwards.
        /// </summary>
        public static string WYNIK_WYSOKI = "W";
        public static string WYNIK_PRAWIDŁOWY = "P";
        public static string WYNIK_NISKI = "N";

        public void SetPoints()
        {
        }
    }
    public class KartaP_ResultSphere : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Type { get; set; }
        public Level Level { get; set; }
        public KartaP_ResultSphere(string type)
        {
            Type = type;
        }
    }
}
