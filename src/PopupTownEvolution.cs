/*
 * Empty popup type with only a constructor, relying on PopupBase.
 */
using UnityEngine;

public class PopupTownEvolution : PopupBase {

	public PopupTownEvolution() {
	}


}
