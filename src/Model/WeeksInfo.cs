/*
 * Plain data holder for one week's display text fields, each kept as a string.
 */
namespace FetalDevelopment.Model
{
    public class WeeksInfo
    {
        public string Week { get; set; }
        public string Description { get; set; }
        public string Date { get; set; }
        public string Trimester { get; set; }
    }
}
