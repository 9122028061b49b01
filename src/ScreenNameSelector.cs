/*
 * Finds @names that stand as whole tokens in a text and records the character range of each, so a
 * position in that text can be mapped back to the name. getScreenNames must run before
 * getExistSnInPosision; each run replaces the stored list. IsScreenName checks a single string
 * independently of that list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MicroTwit
{
    internal class ScreenNameSelector
    {
        private const String REG_EXP_SCREENNAME = @"^@[_a-zA-Z0-9]+$";
        private List<MatchUrls> matchUrls;

        /// <summary>
        /// Start and end are inclusive character indexes into the scanned text.
        /// </summary>
        class MatchUrls
        {
            public int start { get; set; }
            public int end { get; set; }
            public String url { get; set; }
        }

        internal void getScreenNames(String text)
        {
            matchUrls = new List<MatchUrls>();
            // Splits on ASCII space, newline and the full-width ideographic space. Each separator
            // is one character, which keeps the offset arithmetic exact, and consecutive
            // separators yield empty tokens that still advance the offset by one.
            String[] str = text.Split(new char[] { ' ', '\n', '　' });
            int tokenStart = 0;

            foreach (String txt in str)
            {
                // Each token starts one separator after the end of the one before it.
                int start = tokenStart;
                tokenStart += txt.Length + 1;
                if (string.IsNullOrWhiteSpace(text) == true)
                {
                    continue;
                }

                // @で始まるものをチェックする
                Match m = Regex.Match(txt, REG_EXP_SCREENNAME);
                if (m.Success == true)
                {
                    // 終
                    int end = start + m.Value.Length - 1;
                    String url = m.Value;

                    var mu = new MatchUrls
                    {
                        start = start,
                        end = end,
                        url = url
                    };

                    matchUrls.Add(mu);
                }
            }
        }

        internal String getExistSnInPosision(int pos)
        {
            String url = null;

            // Returns null before any scan or when no range covers pos.
            if (matchUrls != null)
            {
                foreach (MatchUrls mu in matchUrls)
                {
                    // Both bounds are inclusive; the first range that covers pos wins.
                    if ((mu.start <= pos) && (pos <= mu.end))
                    {
                        url = mu.url;
                        break;
                    }
                }
            }
            return url;
        }

        internal bool IsScreenName(String input)
        {
            if (String.IsNullOrEmpty(input) == true)
            {
                return false;
            }

            // Trims first, so surrounding whitespace such as " @bob\n" still matches.
            return Regex.IsMatch(input.Trim(), REG_EXP_SCREENNAME);
        }
    }
}
