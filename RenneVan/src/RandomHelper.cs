/*
 * Exposes one shared Random for ints in [minValue, maxValue) and doubles in [0, 1).
 */
using System;


namespace RenneVan
{
  public class RandomHelper
  {
    public static int NextIntInRange(int minValue, int maxValue)
    {
      return random.Next(minValue, maxValue);
    }

    public static double NextDoubleValue()
    {
      return random.NextDouble();
    }

    private static Random random = new Random();
  }
}
