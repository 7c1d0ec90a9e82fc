/*
 * Through reflection, fills each public enum property that has a public setter with a value chosen
 * uniformly from the enum's defined values. One shared Random is used, so repeated calls keep
 * drawing from the same sequence.
 */
using System;

namespace RandomArray
{
    public class Randomizer
    {
        Random prng = new Random();

        public void RandomizeAllEnums(object o)
        {
            var arrProperties = o.GetType().GetProperties();
            for (int i = 0; i < arrProperties.Length; i++)
            {
                var pi = arrProperties[i];
                if (pi.PropertyType.IsEnum && pi.GetSetMethod() != null)
                {
                    var enumValues = Enum.GetValues(pi.PropertyType);
                    pi.GetSetMethod().Invoke(o, new[]
	  				{ enumValues.GetValue(prng.Next(enumValues.Length)) });
                }
            }
        }
    }
}
