/*
 * Resets the result ranking view so that the weekly tab is the selected toggle in its group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.game.result {
	public class Ranking : MonoBehaviour {
        public ToggleGroup   i_objToggleGroup;
		public Toggle		i_objToggle_Weekly;
		public Toggle		i_objToggle_Friend;
        

        public void Init() {
            i_objToggleGroup.NotifyToggleOn(i_objToggle_Weekly);
            i_objToggle_Weekly.isOn = true;
		}
	}
}
