/*
 * Shows one letter on an alphabet pickup by activating only the matching child among Alphabet_A to
 * Alphabet_Z, inactive ones included, and hiding the rest.
 */
using UnityEngine;
using tangent.tomrun.data;

public class TomInGameItemAlphabet : TomInGameItem
{
    Transform[] alphabet;

    public void SetLetter(string letter)
    {
        alphabet = new Transform[26];

        for (int i = 0; i < alphabet.Length; ++i)
        {
            string targetLetter = ((char)(i + 'A')).ToString();

            alphabet[i] = Util.FindChildIncludingDeactivated(transform, string.Format("Alphabet_{0}", targetLetter));
            if (alphabet[i] != null)
            {
                // The match is exact, so a lowercase or multi-character string hides every letter;
                // letters with no child are skipped.
                alphabet[i].gameObject.SetActive(letter == targetLetter);
            }
        }
    }
}
