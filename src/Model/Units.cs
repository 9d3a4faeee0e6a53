/*
 * Lists the metric and imperial unit options for height and weight.
 */
namespace FetalDevelopment.Model
{
    public enum Height
    {
        CM,
        Inch
    }

    public enum Weight
    {
        Grams,
        Pounds
    }
}
