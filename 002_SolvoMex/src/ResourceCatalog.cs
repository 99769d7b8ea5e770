/*
 * Builds, once per process, three lookup tables over the same entries, each keyed by one of an
 * entry's three texts.
 */
using System.Collections.Generic;

internal sealed partial class ResourceCatalog
{
    public static Dictionary<string, StringTriple> itemsByPrimaryKey;

    public static Dictionary<string, StringTriple> itemsBySecondaryKey;

    public static Dictionary<string, StringTriple> itemsByTertiaryKey;

    static ResourceCatalog()
    {
        itemsByPrimaryKey = new Dictionary<string, StringTriple>();
        itemsBySecondaryKey = new Dictionary<string, StringTriple>();
        itemsByTertiaryKey = new Dictionary<string, StringTriple>();
        // Six template pairs, each formatted with the numbers 1 to 500, give 3000 entries. Add
        // throws on a repeated key, so every formatted text must be unique across all templates
        // and numbers, or the static constructor fails and the type cannot be used.
        Dictionary<string, string> templates = new Dictionary<string, string>{{ StringDecoder.ckv(-2123390016), StringDecoder.ckv(-2123389965) },{ StringDecoder.ckv(-2123389976), StringDecoder.ckv(-2123390181) },{ StringDecoder.ckv(-2123390160), StringDecoder.ckv(-2123390173) },{ StringDecoder.ckv(-2123390120), StringDecoder.ckv(-2123390138) },{ StringDecoder.ckv(-2123390090), StringDecoder.ckv(-2123390098) },{ StringDecoder.ckv(-2123390328), StringDecoder.ckv(-2123390302) }};
        for (int total = 500, index = 0; index < total; index++)
        {
            string number = (index + 1).ToString(StringDecoder.ckv(-2123390248));
            foreach (var template in templates)
            {
                StringTriple entry = new StringTriple
                {
                    FirstText = string.Format(template.Key, number),
                    SecondText = string.Format(template.Value, number)
                };
                // The third text is derived from the first by arg; all three maps point to the
                // same entry object.
                entry.ThirdText = arg(entry.FirstText);

                itemsByPrimaryKey.Add(entry.FirstText, entry);
                itemsBySecondaryKey.Add(entry.SecondText, entry);
                itemsByTertiaryKey.Add(entry.ThirdText, entry);
            }
        }
    }
}
