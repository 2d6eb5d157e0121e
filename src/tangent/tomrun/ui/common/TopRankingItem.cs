/*
 * Fills one ranking row with rank, character name and score.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace tangent.tomrun.ui.common
{
    public class TopRankingItem : MonoBehaviour {
        public Text i_txtRank;
        public Text i_txtCharacter;
        public Text i_txtScore;

        public void SetData(int nRank, string strCharacter, int nScore)
        {
            i_txtRank.text = nRank.ToString();
            i_txtCharacter.text = strCharacter;
            // N0 adds group separators and no decimals, so 1234567 shows as 1,234,567 under an
            // English culture.
            i_txtScore.text = String.Format("{0:N0}", nScore);
        }
    }
}
