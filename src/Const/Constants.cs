using System.Collections.Generic;
using System.Linq;

namespace FetalDevelopment
{
    /// <summary>
    /// Constant values for number of reference properties
    /// used to predict fetal development.
    /// </summary>
    class Constants
    {
        public const string MENSTRUATION_DATE = "MenDate";
        public const string STORE_FILE = "data.xml";
        public const string TRACK_STORE_FILE = "trackData.xml";

        public const string DATE_FORMAT = "D";

        public const int PREGNANCY_DURATION_DAYS = 280;
        public const string PARA_SPLIT = "~|~";

        /// <summary>
        /// List of Fetal length starting from Week 8 to Week 42.
        /// </summary>
        public static readonly List<double> Length = new List<double>()
        {1.6, 2.3, 3.1, 4.1, 5.4, 7.4, 8.7
        , 10.1, 11.6, 13.0, 14.2, 15.3, 16.4, 25.6, 26.7, 27.8, 28.9, 30.0, 34.6, 35.6
        , 36.6, 37.6, 38.6, 39.9, 41.1, 42.4, 43.7, 45.0, 46.2, 47.4, 48.6, 49.8, 50.7 , 51.2, 51.7, 51.5};

        /// <summary>
        /// List of Fetal weight/mass starting from Week 8 to Week 42.
        /// </summary>
        public static readonly List<int> Mass = new List<int>()
        {1, 2, 4, 7, 14, 23, 43, 70, 100, 140, 190,  240, 300, 300, 360, 430, 501, 
        600, 660, 760, 875, 1005, 1153, 1319, 1502, 1702, 1918, 2146, 2383, 2622, 2859, 3083, 3288, 3462, 3597, 3685};
    }
}
