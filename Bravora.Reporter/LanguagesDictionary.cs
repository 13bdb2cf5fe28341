/*
 * Russian and English string sets, from the JSON's ru and eng keys.
 */
namespace Bravora.Reporter
{
    class LanguagesDictionary
    {
        public Languages ru = new Languages();
        public Languages eng = new Languages();
    }
}
