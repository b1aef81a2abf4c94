/*
 * Builds pronounceable lowercase words and phrases from weighted letter-trigram counts held in
 * GpwData. Generate draws the first three letters by a weighted scan over all 26×26×26 trigrams,
 * then adds one letter at a time, weighted by how often each letter follows the previous two.
 * GeneratePhrase joins such words with spaces. Both share one static random source: after SetSeed
 * every later call uses that seeded Random, and before it draws come from RandomNumberGenerator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Norlarel.PasswordGenerator;

public class Creator
{
    static string alphabet = "abcdefghijklmnopqrstuvwxyz";

    static Random rng;

    /// <summary>
    /// Replaces the shared generator for all later calls, so a given seed reproduces the same
    /// sequence of words.
    /// </summary>
    public static void SetSeed(int Seed)
    {
        rng = new Random(Seed);
    }

    static double NextDouble()
    {
        if (rng != null)
            return rng.NextDouble();
        // GetInt32(int.MaxValue) yields 0 to int.MaxValue−1, so the quotient lies in [0, 1).
        return RandomNumberGenerator.GetInt32(int.MaxValue) / (double)int.MaxValue;
    }

    static int Next(int maxValue)
    {
        if (rng != null)
            return rng.Next(maxValue);
        // Random.Next(0) returns 0, so a zero maxValue yields 0 instead of a RandomNumberGenerator
        // error.
        return maxValue > 0 ? RandomNumberGenerator.GetInt32(maxValue) : new Random().Next(maxValue);
    }

    public static string Generate(int RequiredLength)
    {
        int i, j, k;
        long sum = 0;
        long num;
        StringBuilder sb;

        GpwData gpwData = new GpwData();

        sb = new StringBuilder(RequiredLength);
        num = (long)(NextDouble() * gpwData.Sigma);
        sum = 0;

        bool done = false;

        for (i = 0; (i < 26) && (!done); i++)
        {
            for (j = 0; (j < 26) && (!done); j++)
            {
                for (k = 0; (k < 26) && (!done); k++)
                {
                    sum += gpwData.get(i, j, k);
                    if (sum > num)
                    {
                        sb.Append(alphabet[i]);
                        sb.Append(alphabet[j]);
                        sb.Append(alphabet[k]);
                        done = true;
                    }
                }
            }
        }

        // Each new letter depends only on the two letters before it, which is why the loop starts
        // at index 3.
        for (int c = 3; c < RequiredLength; c++)
        {
            i = alphabet.IndexOf(sb[c - 2]);
            j = alphabet.IndexOf(sb[c - 1]);

            sum = 0;
            for (k = 0; k < 26; k++)
                sum += gpwData.get(i, j, k);
            // A pair with no recorded continuation ends the word early, so the result can be
            // shorter than RequiredLength.
            if (sum == 0) break;
            // num falls in [0, sum−1], and the scan picks the first k whose running total exceeds
            // it: with counts 2, 0, 5 and num 4, the totals are 2, 2, 7, so k = 2.
            num = (long)(NextDouble() * sum);
            sum = 0;
            for (k = 0; k < 26; k++)
            {
                sum += gpwData.get(i, j, k);
                if (sum > num)
                {
                    sb.Append(alphabet[k]);
                    break;
                }
            }
        }
        return sb.ToString();
    }

    public static string GeneratePhrase(int minLength, int minWordLength = 3, int maxWordLength = 6)
    {
        List<string> list = new List<string>();

        for (int length = 0; length < minLength;)
        {
            // Next(max − min + 1) + min gives lengths min to max inclusive: 3 to 6 with the
            // defaults.
            int newWordLength = (Next(maxWordLength - minWordLength + 1) + minWordLength);
            string newWord = Norlarel.PasswordGenerator.Creator.Generate(newWordLength);
            // Only letters count toward minLength, not the joining spaces.
            length += newWord.Length;
            list.Add(newWord);
        }

        return (string.Join(" ",list.ToArray()));
    }
}
