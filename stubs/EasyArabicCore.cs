// Replacement for the asset store's Arabic text fixer (EasyAlphabetArabic), written from its callers:
// joins the Arabic letters into their presentation forms and puts each line into visual order for a
// left-to-right renderer. A compact table of the letters, not a text engine.
using System;
using System.Linq;
using System.Text;

namespace EasyAlphabetArabic
{
    public static class EasyArabicCore
    {
        // How each character from U+0621 to U+064A joins: U joins nothing (one form), R only the letter
        // before it (isolated, final), D both sides (isolated, final, initial, medial), C both sides with no
        // forms of its own, N not at all. The letters' forms follow one another from U+FE80 in this order.
        const string Joining = "U" + "RRRRDRDR" + "DDDDDRRRRDDDDDDDD" + "NNNNNC" + "DDDDDDDRRD";
        const char Lam = '\u0644';
        // Lam followed by one of these alefs is one ligature, isolated and final, from U+FEF5.
        const string Alefs = "\u0622\u0623\u0625\u0627";

        public static string CorrectString(string text, int option) => string.Join("\n", text.Split('\n').Select(FixLine));

        public static string CorrectTextMeshPro(string text, int option) => CorrectString(text, option);

        static char Type(char c) =>
            c >= '\u0621' && c <= '\u064A' ? Joining[c - 0x621] : c >= '\u064B' && c <= '\u065F' || c == '\u0670' ? 'T' : 'N';

        static bool IsLetter(char c) => Type(c) is 'U' or 'R' or 'D';

        static int FormCount(char type) => type switch { 'U' => 1, 'R' => 2, 'D' => 4, _ => 0 };

        // The letter or tatweel next to i in the given direction, passing over marks.
        static char Neighbour(string line, int i, int step)
        {
            do i += step; while (i >= 0 && i < line.Length && Type(line[i]) == 'T');
            return i >= 0 && i < line.Length ? Type(line[i]) : 'N';
        }

        static string FixLine(string line)
        {
            if (!line.Any(IsLetter)) return line;
            var shaped = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i], type = Type(c);
                if (!IsLetter(c))
                {
                    shaped.Append(c);
                    continue;
                }
                bool before = type != 'U' && Neighbour(line, i, -1) is 'D' or 'C';
                int alef = c == Lam && i + 1 < line.Length ? Alefs.IndexOf(line[i + 1]) : -1;
                if (alef >= 0)
                {
                    shaped.Append((char)(0xFEF5 + 2 * alef + (before ? 1 : 0)));
                    i++;
                    continue;
                }
                bool after = type == 'D' && Neighbour(line, i, 1) is 'R' or 'D' or 'C';
                int form = after ? (before ? 3 : 2) : (before ? 1 : 0);
                shaped.Append((char)(0xFE80 + Joining.Take(c - 0x621).Sum(FormCount) + form));
            }
            var chars = shaped.ToString().ToCharArray();
            Array.Reverse(chars);
            // Runs of digits and other letters, with what stands between them, keep their own order.
            for (int i = 0; i < chars.Length; i++)
            {
                if (!IsLeftToRight(chars[i])) continue;
                int end = i;
                for (int j = i + 1; j < chars.Length && !IsRightToLeft(chars[j]); j++)
                {
                    if (IsLeftToRight(chars[j])) end = j;
                }
                Array.Reverse(chars, i, end - i + 1);
                i = end;
            }
            return new string(chars);
        }

        static bool IsRightToLeft(char c) => c >= '\u0590' && c <= '\u08FF' && !char.IsDigit(c) || c >= '\uFB1D' && c <= '\uFEFC';

        static bool IsLeftToRight(char c) => char.IsDigit(c) || char.IsLetter(c) && !IsRightToLeft(c);
    }
}
